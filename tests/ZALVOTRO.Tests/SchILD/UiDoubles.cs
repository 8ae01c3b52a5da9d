using Microsoft.Extensions.DependencyInjection;
using ZALVOTRO.UI.Contracts.Services;
using ZALVOTRO.UntisTool.Contracts.Services;

namespace ZALVOTRO.Tests.SchILD;

// Test doubles for the UI services the WPF host hands in: they answer as a user would.

/// <summary>Notes every box.</summary>
public sealed class MessageBoxDouble : IMessageBoxService
{
    public List<string> Informations { get; } = [];
    public List<string> Warnings { get; } = [];

    public Task InformationAsync(string message, string? caption = null) { Information(message, caption); return Task.CompletedTask; }
    public void Information(string message, string? caption = null) => Informations.Add(message);
    public Task<bool> QuestionAsync(string message, string? caption = null) => Task.FromResult(true);
    [Obsolete("QuestionAsync")]
    public bool Question(string message, string? caption = null) => true;
    public Task WarningAsync(string message, string? caption = null) { Warning(message, caption); return Task.CompletedTask; }
    public void Warning(string message, string? caption = null) => Warnings.Add(message);
}

/// <summary>Every dialog answers with <see cref="Answer"/> (null: cancelled) and keeps its options.</summary>
public sealed class FileDialogDouble : IFileDialogService
{
    public string? Answer { get; set; }
    public object? LastOptions { get; private set; }

    public Task<string?> BrowseFolderAsync(BrowseFolderOptions options) { LastOptions = options; return Task.FromResult(Answer); }
    public Task<string?> PickSingleFileAsync(PickFileOptions options) { LastOptions = options; return Task.FromResult(Answer); }
    public Task<IEnumerable<string>> PickMultipleFilesAsync(PickFileOptions options) => Task.FromResult<IEnumerable<string>>(Answer is null ? [] : [Answer]);
    public Task<string?> PickSaveFileAsync(PickFileOptions options) { LastOptions = options; return Task.FromResult(Answer); }
}

/// <summary>A dialog is confirmed after <see cref="OnShow"/> has looked at it.</summary>
public sealed class ViewDialogDouble : IViewDialogService
{
    public Func<object, bool> OnShow { get; set; } = _ => true;

    public Task<bool> ShowDialogAsync<TViewModel>(TViewModel viewModel, string? title = null, bool canResize = false, bool topmost = false)
        where TViewModel : class => Task.FromResult(OnShow(viewModel));
}

/// <summary>
/// Like the WPF window service without the window: the view model comes from the container, the
/// setup runs on it and it is kept in <see cref="Shown"/>.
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

public sealed class WebWindowDouble : IWebWindowService
{
    public List<(string Title, Uri Uri)> Shown { get; } = [];
    public void Show(string title, Uri uri) => Shown.Add((title, uri));
}

public sealed class UpdateDouble : IUpdateService
{
    public int ManualChecks { get; private set; }
    public void CheckForUpdatesManual() => ManualChecks++;
    public void StartBackgroundCheck() { }
}

public sealed class ApplicationDouble : IApplicationService
{
    public void Shutdown(int exitCode = 0) { }
    public string GetBaseDirectory() => AppContext.BaseDirectory;
}
