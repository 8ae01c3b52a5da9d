/*
 * Shows the records a Untis import skipped or flagged. Each UntisImportIssue is wrapped in an
 * ImportIssueItem, which turns its nullable fields into display strings and answers
 * case-insensitive filter matches. ImportIssuesViewModel keeps the full list with errors first and
 * rebuilds the visible Issues collection whenever FilterText or ShowWarnings changes. The copy
 * commands turn all visible items, or the selected one, into tab-separated text with a header and
 * pass it to the optional clipboard service, reporting the outcome in StatusText.
 */
using System.Collections.ObjectModel;
using System.Text;
using CommunityToolkit.Mvvm.ComponentModel;
using CommunityToolkit.Mvvm.Input;
using ZALVOTRO.School.Untis.Importing;
using ZALVOTRO.UI.Contracts.Services;

namespace ZALVOTRO.UntisTool.ViewModels;

/// <summary>
/// Ein problematischer Datensatz der Import-Vorschau in anzeigefertiger Form.
/// </summary>
public sealed class ImportIssueItem
{
    public ImportIssueItem(UntisImportIssue issue)
    {
        Issue = issue ?? throw new ArgumentNullException(nameof(issue));
    }

    /// <summary>
    /// Der zugrunde liegende Datensatz.
    /// </summary>
    public UntisImportIssue Issue { get; }

    public bool IsError => Issue.Severity == UntisImportSeverity.Error;

    public string SeverityText => IsError ? "Fehler" : "Hinweis";

    public string FileName => Issue.FileName ?? "";

    /// <summary>
    /// Empty when the issue has no line number; otherwise formatted in the current culture.
    /// </summary>
    public string LineText => Issue.LineNumber?.ToString(System.Globalization.CultureInfo.CurrentCulture) ?? "";

    public string Element
    {
        get
        {
            if (!string.IsNullOrEmpty(Issue.Key))
            {
                // Example: RecordType "Lehrer" and Key "ABC" give "Lehrer 'ABC'". A key without a
                // record type is returned bare, and without a key the record type or an empty
                // string is used.
                return string.IsNullOrEmpty(Issue.RecordType) ? Issue.Key : $"{Issue.RecordType} '{Issue.Key}'";
            }
            return Issue.RecordType ?? "";
        }
    }

    public string Message => Issue.Message;

    public string RawLine => Issue.RawLine ?? "";

    /// <summary>
    /// Prüft, ob der Datensatz den Filtertext enthält
    /// (ohne Beachtung der Groß-/Kleinschreibung).
    /// </summary>
    public bool Matches(string filter)
        => string.IsNullOrWhiteSpace(filter) ||
           FileName.Contains(filter, StringComparison.CurrentCultureIgnoreCase) ||
           Element.Contains(filter, StringComparison.CurrentCultureIgnoreCase) ||
           Message.Contains(filter, StringComparison.CurrentCultureIgnoreCase) ||
           RawLine.Contains(filter, StringComparison.CurrentCultureIgnoreCase);

    public override string ToString() => Issue.ToString();
}

/// <summary>
/// Zeigt die beim Import übersprungenen Datensätze einer Untis-Exportdatei.
/// </summary>
public sealed partial class ImportIssuesViewModel : ObservableObject
{
    readonly IReadOnlyList<ImportIssueItem> _allIssues;
    readonly IClipboardService? _clipboardService;

    public ImportIssuesViewModel(IEnumerable<UntisImportIssue> issues, string? fileName, IClipboardService? clipboardService)
    {
        ArgumentNullException.ThrowIfNull(issues);
        _clipboardService = clipboardService;
        List<ImportIssueItem> items = [];
        // OrderBy is a stable sort, so errors come first and keep their incoming order, as do the
        // hints after them.
        items.AddRange(issues.Select(i => new ImportIssueItem(i))
            .OrderBy(i => i.IsError ? 0 : 1));
        _allIssues = [.. items];
        FileName = fileName ?? "";
        ErrorCount = _allIssues.Count(i => i.IsError);
        WarningCount = _allIssues.Count - ErrorCount;
        // Hints are visible from the start only when there are no errors. Setting true here
        // already runs ApplyFilter through OnShowWarningsChanged, since _allIssues is assigned by
        // then.
        ShowWarnings = ErrorCount == 0;
        // Needed because Issues starts empty and ShowWarnings stays false when errors exist, so no
        // change handler has filled it yet.
        ApplyFilter();
    }

    /// <summary>
    /// Die angezeigten (gefilterten) Datensätze.
    /// </summary>
    public ObservableCollection<ImportIssueItem> Issues { get; } = [];

    public string FileName { get; }

    public int ErrorCount { get; }

    public int WarningCount { get; }

    public bool HasWarnings => WarningCount > 0;

    public string Summary
    {
        get
        {
            StringBuilder sb = new();
            sb.Append("Untis hat fehlerhafte Daten exportiert. ");
            // Example: ErrorCount 3 and WarningCount 2 give "… 3 Einträge wurden beim Import
            // übersprungen, zusätzlich 2 Hinweis(e)."
            sb.Append(ErrorCount == 1 ? "1 Eintrag wurde" : $"{ErrorCount} Einträge wurden");
            sb.Append(" beim Import übersprungen");
            if (WarningCount > 0)
            {
                sb.Append(System.Globalization.CultureInfo.CurrentCulture, $", zusätzlich {WarningCount} Hinweis(e)");
            }
            sb.Append('.');
            return sb.ToString();
        }
    }

    [ObservableProperty]
    string _filterText = "";

    [ObservableProperty]
    bool _showWarnings;

    [ObservableProperty]
    [NotifyCanExecuteChangedFor(nameof(CopySelectedCommand))]
    ImportIssueItem? _selectedIssue;

    [ObservableProperty]
    string? _statusText = "";

    /// <summary>
    /// Ob in die Zwischenablage kopiert werden kann.
    /// </summary>
    public bool CanCopy => _clipboardService is not null;

    void ApplyFilter()
    {
        Issues.Clear();
        // Errors always pass the severity check; hints pass only while ShowWarnings is true. Both
        // must also match FilterText, and a blank filter matches everything.
        foreach (ImportIssueItem issue in _allIssues.Where(i => (i.IsError || ShowWarnings) && i.Matches(FilterText)))
        {
            Issues.Add(issue);
        }
        // A selection hidden by the new filter is cleared, which through the generated setter also
        // refreshes CopySelectedCommand.
        if (SelectedIssue is not null && !Issues.Contains(SelectedIssue))
        {
            SelectedIssue = null;
        }
    }

    /// <summary>
    /// CanCopy depends only on the service passed to the constructor, so this command's
    /// availability never changes.
    /// </summary>
    [RelayCommand(CanExecute = nameof(CanCopy))]
    void CopyAll()
    {
        CopyToClipboard([.. Issues]);
    }

    [RelayCommand(CanExecute = nameof(CanCopySelected))]
    void CopySelected()
    {
        if (SelectedIssue is not null)
        {
            CopyToClipboard([SelectedIssue]);
        }
    }

    bool CanCopySelected() => CanCopy && SelectedIssue is not null;

    void CopyToClipboard(List<ImportIssueItem> items)
    {
        if (_clipboardService is null)
        {
            return;
        }
        try
        {
            _clipboardService.SetText(ToText(items, FileName));
            // StatusText changes only after SetText succeeded. An ExternalException becomes a
            // status message; other exceptions propagate.
            StatusText = items.Count == 1 ? "1 Eintrag kopiert." : $"{items.Count} Einträge kopiert.";
        }
        catch (System.Runtime.InteropServices.ExternalException ex)
        {
            StatusText = $"Kopieren nicht möglich: {ex.Message}";
        }
    }

    /// <summary>
    /// Tabs or line breaks inside a field would shift columns or start new rows in the pasted
    /// table, so each becomes a space.
    /// </summary>
    static string Clean(string text) => text.Replace('\t', ' ').Replace('\r', ' ').Replace('\n', ' ');

    /// <summary>
    /// Erstellt den in die Zwischenablage kopierten Text (Tabulator-getrennt
    /// mit Kopfzeile — direkt in Tabellenkalkulationen einfügbar).
    /// </summary>
    internal static string ToText(IEnumerable<ImportIssueItem> items, string? fileName = null)
    {
        ArgumentNullException.ThrowIfNull(items);
        StringBuilder sb = new();
        if (!string.IsNullOrEmpty(fileName))
        {
            sb.Append("Import: ").AppendLine(fileName);
        }
        sb.AppendLine("Art\tDatei\tZeile\tElement\tMeldung\tOriginalzeile");
        foreach (ImportIssueItem item in items)
        {
            sb.Append(item.SeverityText).Append('\t')
              .Append(item.FileName).Append('\t')
              .Append(item.LineText).Append('\t')
              .Append(Clean(item.Element)).Append('\t')
              .Append(Clean(item.Message)).Append('\t')
              .AppendLine(Clean(item.RawLine));
        }
        return sb.ToString();
    }

    partial void OnFilterTextChanged(string value)
    {
        // Each change to the text rebuilds the visible list from the full set, not by narrowing
        // the current list.
        ApplyFilter();
    }

    partial void OnShowWarningsChanged(bool value)
    {
        ApplyFilter();
    }
}
