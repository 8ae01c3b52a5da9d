/*
 * Runs an Untis timetable import into the shared plan and settles whether the plan is kept. Import
 * collects faulty records rather than stopping. It turns a fatal import error into a
 * WarningException with a readable message, and reports whether the plan went live without review.
 * When it did not, ResolvePendingImportAsync shows the collected issues in a dialog and activates
 * or discards the pending plan by the user's answer.
 */
using Microsoft.Extensions.Logging;
using ZALVOTRO.School.Untis;
using ZALVOTRO.School.Untis.Importing;
using ZALVOTRO.UI.Contracts.Services;
using ZALVOTRO.UntisTool.ViewModels;
using System.ComponentModel;
using System.Text;

namespace ZALVOTRO.UntisTool.Services;

public sealed partial class StundenplanImportService
{
    private Stundenplan _plan;
    private IViewDialogService _viewDialogService;
    private ILogger<StundenplanImportService> _logger;
    private IClipboardService _clipboardService;

    /// <summary>
    /// The clipboard service is optional and is only handed to the issues view model.
    /// </summary>
    public StundenplanImportService(Stundenplan plan, IViewDialogService viewDialogService, ILogger<StundenplanImportService> logger, IClipboardService clipboardService = null)
    {
        _plan = plan;
        _viewDialogService = viewDialogService;
        _logger = logger;
        _clipboardService = clipboardService;
    }

    /// <summary>
    /// Returns false when issues were collected and the import waits for ResolvePendingImportAsync;
    /// any error surfaces as a WarningException.
    /// </summary>
    public bool Import(string directory, string masterFileName)
    {
        ArgumentException.ThrowIfNullOrWhiteSpace(directory);
        ArgumentException.ThrowIfNullOrWhiteSpace(masterFileName);

        // Collect gathers the faulty records for the issues dialog instead of stopping at the first.
        var options = new UntisImportOptions
        {
            ErrorMode = UntisImportErrorMode.Collect,
            Logger = _logger
        };

        try
        {
            _plan.Import(directory, masterFileName, options);
        }
        catch (UntisImportException ex)
        {
            LogImportAborted(_logger, ex);

            var message = new StringBuilder()
                .AppendLine("Fehler beim Import der Daten!")
                .AppendLine()
                .AppendLine(ex.Issue.ToString());

            if (!string.IsNullOrEmpty(ex.Issue.RawLine))
            {
                message.AppendLine().Append("Zeile: ").AppendLine(Shorten(ex.Issue.RawLine, 200));
            }

            // No inner exception is attached; the issue text and the shortened raw line carry the
            // detail.
            throw new WarningException(message.ToString().TrimEnd());
        }
        catch (Exception ex) when (ex is not WarningException)
        {
            throw new WarningException("Fehler beim Import der Daten!", ex);
        }

        return !_plan.IsImportPending;
    }

    /// <summary>
    /// Without a pending import this only reports whether the plan is active. A cancelled or closed
    /// dialog, giving false or null, discards the pending plan.
    /// </summary>
    public async Task<bool> ResolvePendingImportAsync(string? fileName = null)
    {
        if (!_plan.IsImportPending)
        {
            return _plan.IsActive;
        }

        var viewModel = new ImportIssuesViewModel(_plan.ImportIssues, fileName, _clipboardService);
        var shouldContinue = await _viewDialogService.ShowDialogAsync(viewModel, title: "Fehler beim Import");

        if (shouldContinue == true)
        {
            _plan.Activate();
            return true;
        }

        _plan.Discard();
        return false;
    }

    /// <summary>
    /// The result never exceeds maxLength characters: for 200, a 250-character line keeps its first
    /// 199 characters plus the ellipsis.
    /// </summary>
    private static string Shorten(string text, int maxLength)
    {
        if (text.Length > maxLength)
            return string.Concat(text.AsSpan(0, maxLength - 1), "…");

        return text;
    }

    [LoggerMessage(Level = LogLevel.Warning, Message = "Untis-Import abgebrochen.")]
    static partial void LogImportAborted(ILogger logger, Exception exception);
}
