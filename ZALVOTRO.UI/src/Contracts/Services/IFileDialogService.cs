/*
 * Contract for folder, open and save dialogs whose options travel as immutable records. Each
 * current method takes a single options record. The obsolete overloads are default interface
 * methods that pack their loose arguments into a PickFileOptions record and forward it to the
 * record-taking overload. Implementers therefore write only the four record-based methods, and old
 * call sites keep working unchanged.
 */
namespace ZALVOTRO.UI.Contracts.Services;

/// <summary>
/// BrowseFolderOptions has no defaults, so both values must be passed, although either may be null.
/// </summary>
public record BrowseFolderOptions(
    string? InitialDirectory,
    string? Title);

/// <summary>
/// Every PickFileOptions field defaults to null, so callers set only the named fields they need.
/// </summary>
public record PickFileOptions(
    string? SuggestedFileName = null,
    string? Title = null,
    string? Filter = null,
    string? DefaultExt = null,
    string? InitialDirectory = null);

public interface IFileDialogService {

    Task<string?> BrowseFolderAsync(BrowseFolderOptions options);

    Task<string?> PickSingleFileAsync(PickFileOptions options);
    /// <summary>
    /// Unlike the single-file and save methods, this returns a sequence rather than a nullable
    /// string.
    /// </summary>
    Task<IEnumerable<string>> PickMultipleFilesAsync(PickFileOptions options);
    Task<string?> PickSaveFileAsync(PickFileOptions options);

    [Obsolete("PickSingleFileAsync(PickFileOptions) nutzen!")]
    Task<string?> PickSingleFileAsync(
        string? suggestedFileName = null,
        string? title = null,
        string? filter = null,
        string? defaultExt = null,
        string? initialDirectory = null)
        => PickSingleFileAsync(new PickFileOptions(
              SuggestedFileName: suggestedFileName,
              Title: title,
              Filter: filter,
              DefaultExt: defaultExt,
              InitialDirectory: initialDirectory));

    /// <summary>
    /// This overload takes no suggested file name, so SuggestedFileName stays null in the forwarded
    /// record.
    /// </summary>
    [Obsolete("PickMultipleFilesAsync(PickFileOptions) nutzen!")]
    Task<IEnumerable<string>> PickMultipleFilesAsync(
        string? title = null,
        string? filter = null,
        string? defaultExt = null,
        string? initialDirectory = null)
        => PickMultipleFilesAsync(new PickFileOptions(
              Title: title,
              Filter: filter,
              DefaultExt: defaultExt,
              InitialDirectory: initialDirectory));

    [Obsolete("PickSaveFileAsync(PickFileOptions) nutzen!")]
    Task<string?> PickSaveFileAsync(
        string? suggestedFileName = null,
        string? title = null,
        string? filter = null,
        string? defaultExt = null,
        string? initialDirectory = null)
        => PickSaveFileAsync(new PickFileOptions(
              SuggestedFileName: suggestedFileName,
              Title: title,
              Filter: filter,
              DefaultExt: defaultExt,
              InitialDirectory: initialDirectory));
}
