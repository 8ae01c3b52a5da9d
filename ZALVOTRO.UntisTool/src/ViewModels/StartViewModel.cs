/*
 * Drives the start page. It shows recently used files and opens Untis files from a dialog, from
 * the recent list or from the log-in file name. LastFileService supplies the paths into LastFiles,
 * whose change handler rebuilds LastFileItems, so UpdateLastFiles is the one refresh path. That
 * path runs after navigation, activation, messages and every open or remove. Opening runs the
 * import under a progress dialog, then completes it, and sends NavigateToShellMessage when
 * completion succeeds. LastFilesChangedMessage may arrive on another thread, so the context
 * captured at construction is used to bring the refresh back.
 */
using CommunityToolkit.Mvvm.ComponentModel;
using CommunityToolkit.Mvvm.Input;
using CommunityToolkit.Mvvm.Messaging;
using Microsoft.Extensions.Logging;
using ZALVOTRO.Core;
using ZALVOTRO.ComponentModel.MVVM.Services;
using ZALVOTRO.ComponentModel.MVVM;
using ZALVOTRO.Extensions.Logging;
using ZALVOTRO.UI.Contracts.Navigation;
using ZALVOTRO.UI.Contracts.Services;
using ZALVOTRO.UI.Services;
using ZALVOTRO.UntisTool.Messages;
using ZALVOTRO.UntisTool.Models;
using ZALVOTRO.UntisTool.Services;

namespace ZALVOTRO.UntisTool.ViewModels;

public partial class StartViewModel
    : ObservableActiveRecipient, INavigationAware, IRecipient<LastFilesChangedMessage>
{
    private readonly LastFileService _lastFileService;
    private readonly IMessageBoxService _messageBoxService;
    private readonly IFileDialogService _fileDialogService;
    private readonly UntisService _untisService;
    private readonly IProgressDialogService _progressDialogService;
    private readonly ILogger<StartViewModel> _logger;
    /// <summary>
    /// Captured in the constructor; it is null if no context was current then, and Receive then
    /// updates on whatever thread delivers the message.
    /// </summary>
    private readonly SynchronizationContext? _synchronizationContext;

    public StartViewModel(LastFileService lastFileService,
        IMessageBoxService messageBoxService,
        IFileDialogService fileDialogService,
        UntisService untisService,
        IProgressDialogService progressDialogService,
        ILogger<StartViewModel> logger)
    {
        _lastFileService = lastFileService;
        _messageBoxService = messageBoxService;
        _fileDialogService = fileDialogService;
        _untisService = untisService;
        _progressDialogService = progressDialogService;
        _logger = logger;

        _synchronizationContext = SynchronizationContext.Current;

        // Start as empty lists, not null, so bindings have something until the first refresh.
        LastFiles = [];
        LastFileItems = [];
    }


    public void OnNavigatedFrom()
    {
        // Kein Handling notwendig.
    }

    public void OnNavigatedTo(object extraData)
    {
        UpdateLastFiles();
    }

    protected override void OnActivated()
    {
        base.OnActivated();
        UpdateLastFiles();
    }

    public void Receive(LastFilesChangedMessage message)
    {
        // If we already have a SynchronizationContext and differs from the current,
        // we need the Post it to its thread and update the ViewModel there.
        if (_synchronizationContext is not null
            && SynchronizationContext.Current != _synchronizationContext)
        {
            // Post is asynchronous: the refresh runs later on the captured context's thread, not
            // before Receive returns.
            _synchronizationContext.Post(_ =>
            {
                UpdateLastFiles();
            }, null);
        }
        else
        {
            UpdateLastFiles();
        }
    }




    /// <summary>
    /// Private gespeicherte Pfade zu zuletzt verwendete Dateien.
    /// </summary>
    [ObservableProperty]
    private IReadOnlyList<string> lastFiles;


    /// <summary>
    /// Zuletzt verwendete Dateien mit Dateityp.
    /// </summary>
    [ObservableProperty]
    public partial IReadOnlyList<LastFileItem> LastFileItems { get; private set; }


    partial void OnLastFilesChanged(IReadOnlyList<string> value)
    {
        // Wraps each path in a LastFileItem, keeping the order. The generated setter skips equal
        // values, so if the same list instance comes back, this handler does not run.
        LastFileItems = [.. value.Select(path => new LastFileItem(path))];
    }


    [RelayCommand]
    private void RemoveLastFile(string path)
    {
        // Null or empty paths are ignored and no refresh happens.
        if (!string.IsNullOrEmpty(path))
        {
            _lastFileService.RemoveLastFile(path);
            UpdateLastFiles();
        }
    }

    /// <summary>
    /// Aktualisiert die Eigenschaften, die die zuletzt verwendeten Dateien enthalten.
    /// </summary>
    private void UpdateLastFiles()
    {
        LastFiles = _lastFileService.GetLastFiles();
    }


    [RelayCommand]
    private async Task OpenAsync()
    {
        // No suggested name or start folder is given; the default extension is .gpn.
        PickFileOptions pickOptions = new(
            null,
            "Untis-Datei öffnen",
            "Untis-Datei (*.gpn, *.untis)|*.gpn;*.untis|Alle Dateien (*.*)|*.*",
            ".gpn");
        var fileName = await _fileDialogService.PickSingleFileAsync(pickOptions).ConfigureAwait(true);
        if (fileName != null)
        {
            await OpenFileAsync(fileName).ConfigureAwait(true);
        }

        // Refreshes even when the dialog was cancelled.
        UpdateLastFiles();
    }

    public async Task OpenFileAsync(string path)
    {
        // Throws for null, empty or whitespace paths before any progress dialog is shown.
        ArgumentException.ThrowIfNullOrWhiteSpace(path);

        // The progress dialog hands its progress reporter and cancellation token to the import.
        await _progressDialogService.RunAsync((progress, token) => _untisService.ImportUntisFileAsync(path, progress, token)).ConfigureAwait(true);

        // An active plan takes the user from the file area to the start page.
        if (await _untisService.CompleteImportAsync().ConfigureAwait(true))
        {
            // Only sent when CompleteImportAsync returns true.
            Messenger.Send(new NavigateToShellMessage());
        }
    }

    [RelayCommand]
    private async Task LogInAsync()
    {
        // The generated log-in name then takes the same path as any chosen file.
        string fileName = _untisService.BuildLogInFileName();
        await OpenFileAsync(fileName).ConfigureAwait(true);

        UpdateLastFiles();
    }

    [RelayCommand]
    private async Task OpenLastFile(string parameter)
    {
        _logger.LogMethod(LogLevel.Debug, parameter);
        // A null parameter is logged as an error and nothing is opened.
        if (parameter is null)
        {
            _logger.LogMethod(LogLevel.Error, parameter, "OpenLastFile wurde ohne Parameter aufgerufen.");
            return;
        }

        // Paths accepted by IsDatabasePath are opened without a file-system check; any other path
        // must exist as a file.
        if (ZALVOTRO.UntisTool.Models.LastFileItem.IsDatabasePath(parameter) || File.Exists(parameter))
        {
            await OpenFileAsync(parameter).ConfigureAwait(true);
            return;
        };

        // Missing file: a yes removes the entry and refreshes, a no leaves the list unchanged. An
        // empty path also ends up here, since File.Exists is false for it.
        if (await _messageBoxService.QuestionAsync($"Die Datei \n'{parameter}'\n wurde nicht gefunden. Soll der Eintrag aus der Liste entfernt werden?").ConfigureAwait(true))
        {
            _lastFileService.RemoveLastFile(parameter);
            UpdateLastFiles();
        }
    }

    
}
