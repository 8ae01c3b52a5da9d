using Microsoft.Extensions.DependencyInjection;
using ZALVOTRO.ComponentModel.MVVM.Services;
using ZALVOTRO.Crypt;
using ZALVOTRO.UI.Contracts;
using ZALVOTRO.UI.Contracts.Navigation;
using ZALVOTRO.UI.Contracts.Services;
using ZALVOTRO.UI.Services;
using ZALVOTRO.UI.Services.Navigation;
using ZALVOTRO.UntisTool.Contracts.Services;

namespace ZALVOTRO.Tests.Host;

// Test doubles for the UI services the WPF host (ZALVOTRO.UntisTool.WPF) hands in: they answer as a user would.

/// <summary>Notes every box; questions are answered with <see cref="Answer"/>.</summary>
public sealed class MessageBoxDouble : IMessageBoxService
{
    public List<string> Informations { get; } = [];
    public List<string> Warnings { get; } = [];
    public bool Answer { get; set; }

    public Task InformationAsync(string message, string? caption = null) { Information(message, caption); return Task.CompletedTask; }
    public void Information(string message, string? caption = null) { lock (Informations) Informations.Add(message); }
    public Task<bool> QuestionAsync(string message, string? caption = null) => Task.FromResult(Answer);
    [Obsolete("QuestionAsync")]
    public bool Question(string message, string? caption = null) => Answer;
    public Task WarningAsync(string message, string? caption = null) { Warning(message, caption); return Task.CompletedTask; }
    public void Warning(string message, string? caption = null) { lock (Warnings) Warnings.Add(message); }
}

/// <summary>The pickers answer with <see cref="OpenPath"/>, <see cref="SavePath"/> and <see cref="FolderPath"/>.</summary>
public sealed class FileDialogDouble : IFileDialogService
{
    public string? OpenPath { get; set; }
    public string? SavePath { get; set; }
    public string? FolderPath { get; set; }

    public Task<string?> BrowseFolderAsync(BrowseFolderOptions options) => Task.FromResult(FolderPath);
    public Task<string?> PickSingleFileAsync(PickFileOptions options) => Task.FromResult(OpenPath);
    public Task<IEnumerable<string>> PickMultipleFilesAsync(PickFileOptions options)
        => Task.FromResult<IEnumerable<string>>(OpenPath is null ? [] : [OpenPath]);
    public Task<string?> PickSaveFileAsync(PickFileOptions options) => Task.FromResult(SavePath);
}

/// <summary>A dialog is answered by <see cref="OnShow"/>.</summary>
public sealed class ViewDialogDouble : IViewDialogService
{
    public Func<object, bool> OnShow { get; set; } = _ => true;

    public Task<bool> ShowDialogAsync<TViewModel>(TViewModel viewModel, string? title = null, bool canResize = false, bool topmost = false)
        where TViewModel : class => Task.FromResult(OnShow(viewModel));
}

/// <summary>The licence dialog: <see cref="OnExecute"/> fills in the licence and tells OK or Cancel.</summary>
public sealed class LicenceDialogDouble : ILicenceDialogService
{
    public Func<Licence, bool> OnExecute { get; set; } = _ => false;
    public int Calls { get; set; }

    [Obsolete("ExecuteAsync")]
    public bool Execute(Licence licence) { Calls++; return OnExecute(licence); }
    public Task<bool> ExecuteAsync(Licence licence) { Calls++; return Task.FromResult(OnExecute(licence)); }
}

/// <summary>Runs the action at once, without cancel.</summary>
public sealed class ProgressDialogDouble : IProgressDialogService
{
    public async Task RunAsync(Func<IProgress<ProgressData>, CancellationToken, Task> action, bool canCancel = true)
        => await action(new Progress<ProgressData>(), CancellationToken.None);
}

/// <summary>Notes the requested shutdown.</summary>
public sealed class ApplicationDouble : IApplicationService
{
    public int? ExitCode { get; set; }
    public void Shutdown(int exitCode = 0) => ExitCode = exitCode;
    public string GetBaseDirectory() => AppContext.BaseDirectory;
}

/// <summary>Navigation without a frame: notes the target and reports it as WPF's frame would.</summary>
public sealed class NavigationDouble : INavigationService, INavigationViewService
{
    public event EventHandler<NavigatedEventArgs>? Navigated;
    public List<Type> Targets { get; } = [];

    public void RegisterFrame(object frame) { }
    public void UnregisterFrame() { }
    public bool CanGoBack() => false;
    public bool GoBack() => false;
    public bool NavigateTo(Type viewModelType, object? parameter = null, bool clearNavigation = false)
    {
        Targets.Add(viewModelType);
        Navigated?.Invoke(this, new NavigatedEventArgs(viewModelType, typeof(object), parameter));
        return true;
    }
    public bool NavigateTo<TViewModel>(object? parameter = null, bool clearNavigation = false) where TViewModel : class
        => NavigateTo(typeof(TViewModel), parameter, clearNavigation);
    public void CleanNavigation() { }
    public object? GetFrame() => null;
    public void NavigateNowhere() { }

    public void Initialize(object navigationContainer) { }
    public void UnregisterEvents() { }
    public object? GetSelectedItem(Type viewModelType) => null;
    bool INavigationViewService.NavigateTo(Type viewModelType) => NavigateTo(viewModelType);
}

/// <summary>No pages: the view models are used without views.</summary>
public sealed class PageDouble : IPageService
{
    public object? GetPage(Type viewModelType) => null;
    public Type? GetPageType(Type viewModelType) => null;
}

/// <summary>
/// Like the WPF window service without the window: the view model comes from the container, the
/// setup runs on it and it is noted in <see cref="Shown"/>.
/// </summary>
public sealed class WindowDouble(IServiceProvider serviceProvider) : IWindowService
{
    public List<object> Shown { get; } = [];

    public void ShowWindow<TViewModel>(Action<TViewModel>? setup = null, bool forceNew = false) where TViewModel : class
    {
        var viewModel = serviceProvider.GetRequiredService<TViewModel>();
        setup?.Invoke(viewModel);
        Shown.Add(viewModel);
    }
}

public sealed class ClipboardDouble : IClipboardService
{
    public string? Text { get; private set; }
    public void SetText(string text) => Text = text;
}

/// <summary>Notes every page shown.</summary>
public sealed class WebWindowDouble : IWebWindowService
{
    public List<(string Title, Uri Uri)> Shown { get; } = [];
    public void Show(string title, Uri uri) => Shown.Add((title, uri));
}

/// <summary>Notes which option page was asked for.</summary>
public sealed class SettingsDouble : ISettingsService
{
    public List<string> Opened { get; } = [];
    public void LicenceChanged(Licence licence) { }
    public void OpenSettings(string optionPath) => Opened.Add(optionPath);
}
