/*
 * Wraps a teacher (`Lehrer`) with its `LehrerMapping` and `LehrkraftService` to present the
 * teacher's personal data and monthly settlement state for a chosen span of months. Most shown
 * values read straight through from the mapping. `Hinweise` is rebuilt from
 * `this.ValidationResults()` on every read, and `IsValid` depends on it. `GetAbrechnung` creates
 * and caches one `Abrechnung` per month in `Abrechnungen`. `CalculateCheck` must receive the
 * selected range: it first refreshes the per-range summary properties and then derives `IsChecked`
 * from them.
 */
using System.ComponentModel;
using System.ComponentModel.DataAnnotations;
using CommunityToolkit.Mvvm.ComponentModel;
using ZALVOTRO.Collections;
using ZALVOTRO.ComponentModel;
using ZALVOTRO.ComponentModel.DataAnnotations;
using ZALVOTRO.Core;
using ZALVOTRO.School;
using ZALVOTRO.School.Untis;
using ZALVOTRO.School.Untis.Abstraction;
using ZALVOTRO.School.Untis.Contracts;
using ZALVOTRO.UntisTool.Modul.LBV.Services;
using ZALVOTRO.UntisTool.Models;
using LehrerExtender = ZALVOTRO.UntisTool.Models.LehrerExtender;

namespace ZALVOTRO.UntisTool.Modul.LBV.Models;

public sealed partial class LBVLehrer
    : ObservableObject
    , IValidatableObject
    , ISupportsAbsenzen
    , IKeyed<string>
{
    private readonly LehrerMapping _mapping;
    private readonly LehrkraftService _lehrkraftService;
    
    /// <summary>
    /// Keyed collections identify this entry by the wrapped teacher's key, not by anything in the
    /// mapping.
    /// </summary>
    string IKeyed<string>.Key => Lehrer.Key;
    
    public LBVLehrer(Lehrer lehrer, LehrerMapping mapping, LehrkraftService lehrkraftService)
    {
        _mapping = mapping;
        _lehrkraftService = lehrkraftService;
        Abrechnungen = new();
        Mehrarbeit = [];
        Lehrer = lehrer;
        
        // `ErgebnisImZeitraum` stays `KeineMehrarbeit` until `UpdateZeitraum` first runs.
        MonateImZeitraum = [];
        ErgebnisImZeitraum = LBVErgebnis.KeineMehrarbeit;
    }

    public ICollection<Absenz> Absenzen => Lehrer.Absenzen; 

    /// <summary>
    /// The same checks as the teacher mapping page: the plan's and the <see cref="LehrkraftService"/>'s.
    /// </summary>
    public IEnumerable<ValidationResult> Validate(ValidationContext validationContext) =>
        LehrerExtender.Validate(Lehrer).Concat(_lehrkraftService.Validate(Lehrer));

    public AbrechnungsCollection Abrechnungen { get; }
    
    public ICollection<Mehrarbeit> Mehrarbeit { get; }
    
    [Required(ErrorMessage = "Nachname (Untis) wird benötigt!")]
    public string Nachname => _mapping.Nachname;
    
    [Required(ErrorMessage = "Vorname (Untis) wird benötigt!")]
    public string Vorname => _mapping.Vorname;
    
    [Display(Name = "Geb.-Dat.")]
    [DisplayFormat(DataFormatString = "dd.MM.yyyy")]
    [Required(ErrorMessage = "Geburtsdatum (Untis) wird benötigt!")]
    public DateOnly? Geburtsdatum => _mapping.Geburtdatum;
    
    [Display(Name = "LBV.-Nr.")]
    [Required(ErrorMessage = "LBV-Nummer (Untis) wird benötigt!")]
    public string LBVNummer => _mapping.Personalnummer;
    
    [Display(Name = "Soll/Woche")]
    [RangeIf(1, 100, nameof(IsValidatingWochenSoll), true, ErrorMessage = "Das Wochensoll muss zwischen 1 und 100 sein!")]
    public double? WochenSoll => _mapping.WochenSoll;
    
    /// <summary>
    /// Only an explicit `true` skips the 1–100 check, so a `null` `IsReferendar` is still
    /// validated.
    /// </summary>
    private bool IsValidatingWochenSoll => IsReferendar is not true;

    [RequiredIf(nameof(IsValidatingVergütungsschlüssel), true, ErrorMessage = "Vergütungsschlüssel (Untis) wird benötigt!")]
    [RangeIf(1, 4, nameof(IsValidatingVergütungsschlüssel), true, ErrorMessage = "Der Vergütungsschlüssel muss zwischen 1 und 4 sein!")]
    public int? Vergütungsschlüssel => _mapping.Vergütungsschlüssel;
    
    /// <summary>
    /// ASCII-spelled alias that returns the same value and is hidden from property browsing.
    /// </summary>
    [Browsable(false)]
    public int? Verguetungsschluessel => Vergütungsschlüssel;
    
    /// <summary>
    /// Example: part-time (`IsTeilzeit` true) and not `Beamter` skips the required and range
    /// checks. A `Beamter` is always checked, and so is a `null` `IsTeilzeit`.
    /// </summary>
    private bool IsValidatingVergütungsschlüssel => IsBeamter is true || IsTeilzeit is not true;
    
    [Display(Name = "Anzahl Schulen")]
    public int AnzahlSchulen => _mapping.AndereSchulen;
    
    [Required(ErrorMessage = "Rechtsverhältnis wird benötigt!")]
    public string Rechtsverhältnis => _mapping.Rechtsverhältnis;
    
    [Browsable(false)]
    public string Rechtsverhaeltnis => Rechtsverhältnis;
    
    [Display(Name = "Teilzeit")]
    [Align(TextAlignment.Center)]
    public bool? IsTeilzeit => _mapping.IsTeilzeit;
    
    [Display(Name = "Beamter")]
    [Browsable(false)]
    public bool? IsBeamter => _mapping.IsBeamter;
    
    [Display(Name = "Referendar")]
    [Browsable(false)]
    public bool? IsReferendar => _mapping.IsReferendar;
    
    /// <summary>
    /// Each read re-runs validation through `Hinweise`, so the result always reflects the current
    /// mapping.
    /// </summary>
    public bool IsValid => !Hinweise.HasAny;
    
    [Display(Name = "Hinweis(e)")]
    public HinweisListe Hinweise => this.ValidationResults().ToHinweisListe();

    [ObservableProperty]
    public partial bool IsChecked { get; set; }
    
    public Lehrer Lehrer { get; }

    public override string ToString() => $"{Nachname}, {Vorname}";

    [Display(Name = "E-Mail")]
    public string? EMail => _mapping.EMail;

    public ILookup<DateAndHour, VerplanteStunde> VerplanteStunden => Lehrer.VerplanteStunden;

    public string Kurzname => Lehrer.Name;

    /// <summary>
    /// `UpdateZeitraum` runs first so the summary properties are current even when the check below
    /// returns early.
    /// </summary>
    public void CalculateCheck(Range<MonthYear> range)
    {
        UpdateZeitraum(range);
        // An empty start month means no range has been chosen, so nothing can be checked.
        if(Hinweise.HasAny || range.Start.IsEmpty)
        {
            IsChecked = false;
            return;
        }
        IsChecked = IsAbrechnungsfähigIn(range);
    }
    
    /// <summary>
    /// Abrechnungen whose month lies outside the range are ignored, even if they are
    /// `abrechnungsfähig`.
    /// </summary>
    public bool IsAbrechnungsfähigIn(Range<MonthYear> range) => Abrechnungen.Any(a => 
        a.IsAbrechnungsfähig && range.Contains(a.Monat));
    
    /// <summary>
    /// Each `Mehrarbeit` date is reduced to its month before testing membership in the range.
    /// </summary>
    public bool HasMehrarbeitIn(Range<MonthYear> range) =>
        Mehrarbeit.Any(m => range.Contains((MonthYear)m.Datum));

    public Abrechnung GetAbrechnung(MonthYear monthYear)
    {
        // A cached Abrechnung is returned as is, so the Bagatellgrenze and WochenSoll fixed when
        // it was created are not refreshed.
        if (Abrechnungen.TryGetValue(monthYear, out var abrechnung)) return abrechnung;
        
        // Without a plan, both values stay 0 in the new Abrechnung.
        var bagatellgrenze = 0.0;
        var wochensoll = 0.0;
        if(Lehrer.Plan is { } plan)
        {
            // The `Periode` for the month selects both the Bagatellgrenze and the per-period
            // WochenSoll of the teacher.
            var periode = plan.GetPeriode(monthYear);
            bagatellgrenze = _lehrkraftService.GetBagatellgrenze(Lehrer, periode);
            wochensoll = Lehrer.WochenSoll[periode];
        }
        
        // A created Abrechnung starts as not `abrechnungsfähig` and without any `Mehrarbeiten`.
        var abrechung = new Abrechnung()
        {
            Bagatellgrenze = bagatellgrenze,
            IsAbrechnungsfähig = false,
            Monat = monthYear,
            Mehrarbeiten = Array.Empty<Mehrarbeit>(),
            WochenSoll = wochensoll
        };
        // Storing it means later calls and `UpdateZeitraum` find this same instance.
        Abrechnungen.Add(abrechung);
        return abrechung;
    }

    public bool? IsTeilzeitAt(MonthYear monthYear) => _mapping.IsTeilzeitAt(monthYear);

    public bool? IsReferendarAt(MonthYear monthYear) => _mapping.IsReferendarAt(monthYear);
    
    public string? LBVNummerAt(MonthYear monthYear) => _mapping.LBVNummerAt(monthYear);
    
    public string? RechtsverhältnisAt(MonthYear monthYear) => _mapping.RechtsverhältnisAt(monthYear);
    
    [ObservableProperty]
    [property:Browsable(false)]
    public partial IReadOnlyList<LBVMonat> MonateImZeitraum { get; private set; }
    
    [ObservableProperty]
    [property: Browsable(false)]
    public partial int MehrarbeitImZeitraum { get; private set; }
    
    [ObservableProperty]
    [property:Browsable(false)]
    public partial LBVErgebnis ErgebnisImZeitraum { get; private set; }
    
    [ObservableProperty] 
    [property:Browsable(false)]
    public partial bool IsExpanded { get; set; }
    
    /// <summary>
    /// Recomputes the month list, the Mehrarbeit total and the result for `range`. It only reads
    /// `Abrechnungen` and never creates entries there.
    /// </summary>
    private void UpdateZeitraum(Range<MonthYear> range)
    {
        if (range.Start.IsEmpty)
        {
            // With no range there are no months and no Mehrarbeit, but notes still yield the
            // `Hinweise` result.
            MonateImZeitraum = [];
            MehrarbeitImZeitraum = 0;
            ErgebnisImZeitraum = Hinweise.HasAny ? LBVErgebnis.Hinweise : LBVErgebnis.KeineMehrarbeit;
            return;
        }
        
        var monate = new List<LBVMonat>();
        // Months without a cached Abrechnung get `null`, and the sum below counts them as 0.
        monate.AddRange(range.Months().Select(monat => new LBVMonat(monat, 
            Abrechnungen.TryGetValue(monat, out var abrechnung) ? abrechnung : null)));
        MonateImZeitraum = new System.Collections.ObjectModel.ReadOnlyCollection<LBVMonat>(monate);
        MehrarbeitImZeitraum = MonateImZeitraum.Sum(m => m.Abrechnung?.Mehrarbeit ?? 0);
        // Priority runs `Hinweise`, then `Abrechnung`, then `UnterBagatellgrenze`, then
        // `KeineMehrarbeit`. Example: Mehrarbeit exists in range, no month is `abrechnungsfähig`
        // and there are no notes, which gives `UnterBagatellgrenze`.
        ErgebnisImZeitraum = Hinweise.HasAny 
            ? LBVErgebnis.Hinweise 
            : IsAbrechnungsfähigIn(range) 
                ? LBVErgebnis.Abrechnung 
                : HasMehrarbeitIn(range) 
                    ? LBVErgebnis.UnterBagatellgrenze
                    : LBVErgebnis.KeineMehrarbeit;
    }
}
