/*
 * Wraps the WPF common dialogs from Microsoft.Win32 behind IFileDialogService. Each method builds
 * a new dialog from the passed options, shows it modally on the calling thread and returns the
 * chosen path or paths as an already completed task. Every method throws ArgumentNullException for
 * null options and yields null when the user cancels.
 */
using ZALVOTRO.UI.Contracts.Services;

namespace ZALVOTRO.UI.Windows.Services;

public class FileDialogService : IFileDialogService
{
    public Task<string?> BrowseFolderAsync(BrowseFolderOptions options)
    {
        ArgumentNullException.ThrowIfNull(options);

        var dialog = new Microsoft.Win32.OpenFolderDialog
        {
            Title = options.Title,
            InitialDirectory = options.InitialDirectory,
            Multiselect = false
        };

        // ShowDialog returns a nullable bool, so comparing with true treats both false and null as
        // cancel. The task is already finished because the modal call blocks until the dialog
        // closes.
        return Task.FromResult(dialog.ShowDialog() == true
            ? dialog.FolderName
            : null);
    }

    public Task<IEnumerable<string>?> PickMultipleFilesAsync(PickFileOptions options)
    {
        ArgumentNullException.ThrowIfNull(options);

        var dialog = new Microsoft.Win32.OpenFileDialog
        {
            Title = options.Title,
            Multiselect = true,
            Filter = options.Filter,
            DefaultExt = options.DefaultExt,
            InitialDirectory = options.InitialDirectory
        };

        // FileNames holds every selected path. Cancelling gives null, not an empty sequence.
        return Task.FromResult(dialog.ShowDialog() == true
            ? dialog.FileNames.AsEnumerable()
            : null);
    }

    public Task<string?> PickSaveFileAsync(PickFileOptions options)
    {
        ArgumentNullException.ThrowIfNull(options);

        // SuggestedFileName pre-fills the name box, and the single-file picker below does the
        // same.
        var dialog = new Microsoft.Win32.SaveFileDialog
        {
            FileName = options.SuggestedFileName,
            Title = options.Title,
            Filter = options.Filter,
            DefaultExt = options.DefaultExt,
            InitialDirectory = options.InitialDirectory
        };

        return Task.FromResult(dialog.ShowDialog() == true
            ? dialog.FileName
            : null);
    }

    public Task<string?> PickSingleFileAsync(PickFileOptions options)
    {
        ArgumentNullException.ThrowIfNull(options);

        var dialog = new Microsoft.Win32.OpenFileDialog
        {
            FileName = options.SuggestedFileName,
            Title = options.Title,
            Multiselect = false,
            Filter = options.Filter,
            DefaultExt = options.DefaultExt,
            InitialDirectory = options.InitialDirectory
        };

        var result = dialog.ShowDialog() == true
            ? dialog.FileName
            : null;

        return Task.FromResult(result);
    }
}
