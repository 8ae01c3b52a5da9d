using ZALVOTRO.ComponentModel.MVVM.Services;
using ZALVOTRO.UI.Contracts;
using ZALVOTRO.UI.Contracts.Services;
using ZALVOTRO.UI.Services;

namespace ZALVOTRO.Tests.LBV;

// Test doubles for the UI services the WPF host hands in: they answer as a user would.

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

/// <summary>The save dialog answers with <see cref="SavePath"/>; the suggested name is kept.</summary>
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

/// <summary>A dialog is confirmed after <see cref="OnShow"/> has filled it in.</summary>
public sealed class ViewDialogDouble : IViewDialogService
{
    public Func<object, bool> OnShow { get; set; } = _ => true;

    public Task<bool> ShowDialogAsync<TViewModel>(TViewModel viewModel, string? title = null, bool canResize = false, bool topmost = false)
        where TViewModel : class => Task.FromResult(OnShow(viewModel));
}

/// <summary>Runs the action at once, without cancel.</summary>
public sealed class ProgressDialogDouble : IProgressDialogService
{
    public async Task RunAsync(Func<IProgress<ProgressData>, CancellationToken, Task> action, bool canCancel = true)
        => await action(new Progress<ProgressData>(), CancellationToken.None);
}

public sealed class WindowDouble : IWindowService
{
    public void ShowWindow<TViewModel>(Action<TViewModel>? setup = null, bool forceNew = false) where TViewModel : class { }
}

public sealed class PageDouble : IPageService
{
    public object? GetPage(Type viewModelType) => null;
    public Type? GetPageType(Type viewModelType) => null;
}

public sealed class ApplicationDouble : IApplicationService
{
    public void Shutdown(int exitCode = 0) { }
    public string GetBaseDirectory() => AppContext.BaseDirectory;
}
