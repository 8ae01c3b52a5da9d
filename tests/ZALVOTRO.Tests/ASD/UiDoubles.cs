using ZALVOTRO.ComponentModel.MVVM.Services;
using ZALVOTRO.UI.Contracts;
using ZALVOTRO.UI.Contracts.Navigation;
using ZALVOTRO.UI.Contracts.Services;
using ZALVOTRO.UI.Services;
using ZALVOTRO.UI.Services.Navigation;

namespace ZALVOTRO.Tests.ASD;

// Test doubles for the UI services the WPF host hands in: they answer as a user would.

/// <summary>Notes every box; questions are answered with yes.</summary>
public sealed class MessageBoxDouble : IMessageBoxService
{
    public List<string> Informations { get; } = [];
    public List<string> Warnings { get; } = [];

    public Task InformationAsync(string message, string? caption = null) { Information(message, caption); return Task.CompletedTask; }
    public void Information(string message, string? caption = null) { lock (Informations) Informations.Add(message); }
    public Task<bool> QuestionAsync(string message, string? caption = null) => Task.FromResult(true);
    [Obsolete("QuestionAsync")]
    public bool Question(string message, string? caption = null) => true;
    public Task WarningAsync(string message, string? caption = null) { Warning(message, caption); return Task.CompletedTask; }
    public void Warning(string message, string? caption = null) { lock (Warnings) Warnings.Add(message); }
}

/// <summary>The save dialog answers with <see cref="SavePath"/>; the options asked with are kept.</summary>
public sealed class FileDialogDouble : IFileDialogService
{
    public string? SavePath { get; set; }
    public PickFileOptions? LastOptions { get; private set; }

    public Task<string?> BrowseFolderAsync(BrowseFolderOptions options) => Task.FromResult<string?>(null);
    public Task<string?> PickSingleFileAsync(PickFileOptions options) => Task.FromResult<string?>(null);
    public Task<IEnumerable<string>> PickMultipleFilesAsync(PickFileOptions options) => Task.FromResult<IEnumerable<string>>([]);
    public Task<string?> PickSaveFileAsync(PickFileOptions options)
    {
        LastOptions = options;
        return Task.FromResult(SavePath);
    }
}

/// <summary>Runs the action at once and notes the last progress reported.</summary>
public sealed class ProgressDialogDouble : IProgressDialogService
{
    public ProgressData? Last { get; private set; }

    public async Task RunAsync(Func<IProgress<ProgressData>, CancellationToken, Task> action, bool canCancel = true)
        => await action(new SyncProgress(p => Last = p), CancellationToken.None);

    private sealed class SyncProgress(Action<ProgressData> report) : IProgress<ProgressData>
    {
        public void Report(ProgressData value) => report(value);
    }
}

/// <summary>Notes the windows asked for and runs their setup on a view model from the host.</summary>
public sealed class WindowDouble(IServiceProvider serviceProvider) : IWindowService
{
    public List<object> Shown { get; } = [];

    public void ShowWindow<TViewModel>(Action<TViewModel>? setup = null, bool forceNew = false) where TViewModel : class
    {
        var viewModel = (TViewModel)serviceProvider.GetService(typeof(TViewModel))!;
        setup?.Invoke(viewModel);
        Shown.Add(viewModel);
    }
}

/// <summary>The list view models have no page of their own, as in the page-less layout.</summary>
public sealed class PageDouble : IPageService
{
    public object? GetPage(Type viewModelType) => null;
    public Type? GetPageType(Type viewModelType) => null;
}

/// <summary>Navigates by calling the target view model's OnNavigatedTo, as the frame does.</summary>
public sealed class NavigationDouble(IServiceProvider serviceProvider) : INavigationService
{
    public event EventHandler<NavigatedEventArgs>? Navigated { add { } remove { } }

    public object? Current { get; private set; }

    public void RegisterFrame(object frame) { }
    public void UnregisterFrame() { }
    public bool CanGoBack() => false;
    public bool GoBack() => false;

    public bool NavigateTo(Type viewModelType, object? parameter = null, bool clearNavigation = false)
    {
        (Current as INavigationAware)?.OnNavigatedFrom();
        Current = serviceProvider.GetService(viewModelType);
        (Current as INavigationAware)?.OnNavigatedTo(parameter!);
        return Current is not null;
    }

    public bool NavigateTo<TViewModel>(object? parameter = null, bool clearNavigation = false) where TViewModel : class
        => NavigateTo(typeof(TViewModel), parameter, clearNavigation);

    public void CleanNavigation() { }
    public object? GetFrame() => null;
    public void NavigateNowhere() => Current = null;
}

public sealed class ApplicationDouble : IApplicationService
{
    public void Shutdown(int exitCode = 0) { }
    public string GetBaseDirectory() => AppContext.BaseDirectory;
}

/// <summary>A dialog is confirmed as shown.</summary>
public sealed class ViewDialogDouble : IViewDialogService
{
    public Task<bool> ShowDialogAsync<TViewModel>(TViewModel viewModel, string? title = null, bool canResize = false, bool topmost = false)
        where TViewModel : class => Task.FromResult(true);
}
