/*
 * Checks that ViewDialogService finds the view registered as IView of the view model's type, hands
 * the view and the view model to the OK/Cancel dialog service, and passes that service's answer
 * back. The recording double stores the arguments of the call and returns a fixed answer, so the
 * tests can inspect what would have been shown. Create builds a fresh container for each test,
 * optionally without the view registration, so that the missing-view case can be checked.
 */
using Microsoft.Extensions.DependencyInjection;
using ZALVOTRO.UI.Contracts.Services;
using ZALVOTRO.UI.Contracts.Views;
using ZALVOTRO.UI.Services;

namespace ZALVOTRO.Tests.UI;

public class ViewDialogServiceTests
{
    private sealed class OptionsViewModel;

    private sealed class OptionsView : IView<OptionsViewModel>;

    /// <summary>Test double for the WPF OK/Cancel dialog: records the call and answers like the user.</summary>
    private sealed class RecordingOKCancelDialogService(bool answer) : IOKCancelDialogService
    {
        /// <summary>
        /// This stays null until a dialog is requested, which lets the failure test prove that
        /// nothing was shown.
        /// </summary>
        public (object View, object DataContext, bool CanResize, bool Topmost, string? Title)? Call { get; private set; }

        public Task<bool> ExecuteAsync(object view, object dataContext, bool canResize = false, bool topmost = false, string? title = null)
        {
            Call = (view, dataContext, canResize, topmost, title);
            return Task.FromResult(answer);
        }

        /// <summary>
        /// The synchronous form blocks on the async one. That task has already completed, so Result
        /// returns at once.
        /// </summary>
        public bool Execute(object view, object dataContext, bool canResize = false, bool topmost = false, string? title = null)
            => ExecuteAsync(view, dataContext, canResize, topmost, title).Result;
    }

    private static (ViewDialogService Service, RecordingOKCancelDialogService Dialog) Create(bool answer, bool registerView)
    {
        // Registered the way ZALVOTRO.UntisTool.WPF/ZALVOTRO.UntisTool register their dialog views and the service.
        var services = new ServiceCollection();
        if (registerView)
            services.AddTransient<IView<OptionsViewModel>, OptionsView>();
        var dialog = new RecordingOKCancelDialogService(answer);
        services.AddSingleton<IOKCancelDialogService>(dialog);
        services.AddSingleton<IViewDialogService, ViewDialogService>();
        var provider = services.BuildServiceProvider();
        return ((ViewDialogService)provider.GetRequiredService<IViewDialogService>(), dialog);
    }

    [Fact]
    public async Task ShowDialogAsync_ShowsTheRegisteredViewWithTheViewModelAndReturnsTheAnswer()
    {
        var (service, dialog) = Create(answer: true, registerView: true);
        var viewModel = new OptionsViewModel();

        // The last two arguments become CanResize false and Topmost true, as the assertions below
        // confirm.
        var confirmed = await service.ShowDialogAsync(viewModel, "Abrechnung erzeugen", false, true);

        Assert.True(confirmed);
        var call = Assert.NotNull(dialog.Call);
        Assert.IsType<OptionsView>(call.View);
        Assert.Same(viewModel, call.DataContext);
        Assert.Equal("Abrechnung erzeugen", call.Title);
        Assert.False(call.CanResize);
        Assert.True(call.Topmost);
    }

    [Fact]
    public async Task ShowDialogAsync_WithoutRegisteredView_ThrowsAndShowsNothing()
    {
        var (service, dialog) = Create(answer: true, registerView: false);

        // Without a registration the service throws with the view model's type name in the
        // message, before any dialog call is made.
        var ex = await Assert.ThrowsAsync<InvalidOperationException>(() => service.ShowDialogAsync(new OptionsViewModel()));

        Assert.Contains(nameof(OptionsViewModel), ex.Message);
        Assert.Null(dialog.Call);
    }
}
