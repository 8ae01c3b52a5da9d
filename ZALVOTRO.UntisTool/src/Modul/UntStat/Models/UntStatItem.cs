/*
 * Represents one report row built from an optional planned lesson on a given date, flattening the
 * lesson's Klassen, Fächer, Lehrer and Räume lists into comma-separated text and exposing its
 * number, Stufe and value. Problems found during checking are added through AddProblem. Severity,
 * GroupKey and Hinweis are all recomputed from that list on every read, and AddProblem also
 * recolours the row. Data annotations decide which members become grid columns and how they are
 * labelled. Only IsExpanded raises PropertyChanged; the other settable members change without
 * notification.
 */
using System.ComponentModel;
using System.ComponentModel.DataAnnotations;
using System.Drawing;
using ZALVOTRO.School;
using ZALVOTRO.School.NRW;
using ZALVOTRO.School.Untis;
using ZALVOTRO.UntisTool.Models;

namespace ZALVOTRO.UntisTool.Modul.UntStat.Models;

public sealed class UntStatItem : INotifyPropertyChanged
{
    /// <summary>
    /// Backing field for IsExpanded. The setter returns early when the value is unchanged, so
    /// PropertyChanged fires only on a real toggle.
    /// </summary>
    private bool act;
    [Display(AutoGenerateField = false)]
    private readonly UntStatGeplanteStunde? _stunde;

    public event PropertyChangedEventHandler? PropertyChanged;

    public UntStatItem(UntStatGeplanteStunde? geplanteStunde, DateOnly date)
    {
        _stunde = geplanteStunde;
        // With no planned lesson the row still gets a position on the date, with hour 0.
        Position = new DateAndHour(date, _stunde?.Position.Hour ?? 0);
    }

    [Browsable(false)]
    public bool IsExpanded
    {
        get => act;
        set
        {
            if (act == value)
                return;

            act = value;
            PropertyChanged?.Invoke(this, new(nameof(IsExpanded)));
        }
    }

    public DateAndHour Position { get; private set; }

    [Display(ShortName = "U-Nr")]
    public int? Number => _stunde?.Unterricht.Number;

    /// <summary>
    /// A null lesson yields an empty string rather than null, because the empty collection joins to
    /// nothing. The same holds for Fach, Lehrer and Räume.
    /// </summary>
    public string Klassen => string.Join(", ", _stunde?.Klassen ?? []);

    public string Fach => string.Join(", ", _stunde?.Fächer ?? []);

    public string Lehrer => string.Join(", ", _stunde?.Lehrer ?? []);

    public string Räume => string.Join(", ", _stunde?.Räume ?? []);

    [Display(ShortName = "V-Nr")]
    [ReadOnly(true)]
    public int? Vertretungsnummer { get; set; }

    public SchulStufe? Stufe => _stunde?.Stufe;

    [Display(Name = "Wert")]
    [DisplayFormat(DataFormatString = "N3")]
    public double? SWert => _stunde?.UntStatWert;

    [Display(AutoGenerateField = false)]
    public Color Foreground { get; set; } = Color.White;

    [Display(AutoGenerateField = false)]
    public Color Background { get; set; } = Color.Black;

    [ReadOnly(true)]
    public string Text { get; set; } = string.Empty;

    public Schülergruppe? Schülergruppe => _stunde?.Schülergruppe;

    // Aliase
    [Browsable(false)]
    public string Raeume => Räume;

    [Browsable(false)]
    public Schülergruppe? Schuelergruppe => Schülergruppe;

    [Browsable(false)]
    public bool IsGehaltenWieGeplant { get; set; }

    [Browsable(false)]
    public DateOnly Datum => Position.Date;

    [Browsable(false)]
    public int? Unterrichtsnummer { get; set; }

    private readonly List<UntStatProblem> _problems = [];

    [Browsable(false)]
    public IReadOnlyList<UntStatProblem> Problems => _problems;

    [Browsable(false)]
    public bool HasProblems => _problems.Count > 0;

    /// <summary>
    /// Null while no problem has been added; otherwise the highest severity among all recorded
    /// problems.
    /// </summary>
    [Browsable(false)]
    public ResultType? Severity => HasProblems
        ? _problems.Max(p => p.Severity)
        : null;

    /// <summary>
    /// Takes the category of the most severe problem. Because OrderByDescending is stable, ties go
    /// to the problem added first, e.g. two Errors "A" then "B" give "A".
    /// </summary>
    [Browsable(false)]
    public string GroupKey => HasProblems
        ? _problems.OrderByDescending(p => p.Severity).First().Category
        : "Ohne Probleme";

    /// <summary>
    /// Empty or null hints are dropped and repeats collapse, in insertion order; hints "x", null,
    /// "x", "y" give "x; y".
    /// </summary>
    [Display(Name = "Hinweis")]
    public string Hinweis => string.Join("; ", _problems
        .Select(p => p.Hinweis)
        .Where(h => !string.IsNullOrEmpty(h))
        .Distinct());

    public void AddProblem(ResultType severity, string category, string? hinweis = null)
    {
        _problems.Add(new(severity, category, hinweis));
        // The check uses the maximum over all problems, so once a row is red a later Warning
        // cannot turn it orange. Severities that are neither at least Error nor Warning leave the
        // colours as they were.
        if (Severity >= ResultType.Error)
        {
            Background = Color.Red;
            Foreground = Color.White;
        }
        else if (severity == ResultType.Warning)
        {
            Background = Color.Orange;
            Foreground = Color.Black;
        }
    }
}
