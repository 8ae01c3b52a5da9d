/*
 * Opens an OK/Cancel dialog driven by a view model. It resolves the view registered as
 * IView<TViewModel> and hands it, with the view model as data context, to the OK/Cancel dialog
 * service. The returned task is that service's own result.
 */
using Microsoft.Extensions.DependencyInjection;
using ZALVOTRO.UI.Contracts.Services;
using ZALVOTRO.UI.Contracts.Views;

namespace ZALVOTRO.UI.Services;
public sealed class ViewDialogService : IViewDialogService {
    private readonly IServiceProvider serviceProvider;
    private readonly IOKCancelDialogService okCancelDialogService;

    public ViewDialogService(
        IServiceProvider serviceProvider,
        IOKCancelDialogService okCancelDialogService) {
        this.serviceProvider = serviceProvider;
        this.okCancelDialogService = okCancelDialogService;
    }

    public Task<bool> ShowDialogAsync<TViewModel>(TViewModel viewModel, string? title = null, bool canResize = false, bool topmost = false)
        where TViewModel : class {
        ArgumentNullException.ThrowIfNull(viewModel);

        // A missing IView registration throws InvalidOperationException naming the view-model
        // type, instead of opening an empty dialog.
        var view = this.serviceProvider.GetService<IView<TViewModel>>()
            ?? throw new InvalidOperationException(
                $"Für {typeof(TViewModel).Name} ist keine View (IView<{typeof(TViewModel).Name}>) registriert.");

        // Argument order differs here: the title is second in this method but last in
        // ExecuteAsync.
        return okCancelDialogService.ExecuteAsync(view, viewModel, canResize, topmost, title);
    }
}
