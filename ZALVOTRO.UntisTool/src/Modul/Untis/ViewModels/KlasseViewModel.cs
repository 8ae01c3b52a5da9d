/*
 * Presents a class (Klasse) for one selected period so its values can be shown in grids and
 * property views. Most properties read period-dependent values by indexing the wrapped model with
 * the base class's Periode or invoking its flag delegates with it. A few values, such as Name,
 * Stufe and Text, are passed through unchanged. Held lessons and lesson rows are wrapped as view
 * models only once, on their first read. Members marked Browsable(false) are hidden from views
 * that generate their columns from the properties.
 */
using ZALVOTRO.Core;
using ZALVOTRO.School;
using ZALVOTRO.School.Untis;
using System.Collections;
using System.ComponentModel;
using System.ComponentModel.DataAnnotations;

namespace ZALVOTRO.UntisTool.Modul.Untis.ViewModels;

public sealed class KlasseViewModel : CustomUntisPeriodicElementViewModel
{
    private Klasse _klasse;

    public KlasseViewModel(Klasse klasse, Periode periode) : base(periode)
    {
        _klasse = klasse;
        // Held lessons and lesson rows of the class are looked up for the period on first read.
        _gehalteneStunden = new(() => [.. _klasse.GetGehalteneStunden(Periode.Date).Select(stunde => new GehalteneStundeViewModel(stunde))]);
        // After its first build, each Lazy returns the same collection on every later read, so
        // bindings do not repeat the model queries.
        _unterrichtsZeilen = new(() => [.. _klasse.GetUnterrichtszeilen(Periode).Select(zeile => new UnterrichtsZeileViewModel(zeile))]);
    }

    public override string ToString()
    {
        // For Name "5a" and Langname "Klasse 5a" this yields "5a Klasse 5a".
        return $"{Name} {Langname}";
    }

    [Browsable(false)]
    public NullableRange<DateOnly> Date => _klasse.Date;
    public string Name => _klasse.Name;
    [Display(Name = "Markiert (m)")]
    public bool IsMarked => _klasse.IsMarked.Invoke(this.Periode);

    public string Langname => _klasse.Langname[this.Periode];
    public string Raum => _klasse.Raum[this.Periode]?.Name;
    public string Stufe => _klasse.Stufe;
    /// <summary>
    /// Several class leaders for the period become one string, for example "A; B".
    /// </summary>
    public string Klassenleitungen => string.Join("; ", _klasse.Klassenleitungen[this.Periode]);
    [Display(Name = "Fix (X)")]
    public bool IsFixed => _klasse.IsFixed.Invoke(this.Periode);
    [Display(Name = "N.Druck. (N)")]
    public bool IsNotPrintable => _klasse.IsNotPrintable.Invoke(this.Periode);
    [Display(Name = "(Z)")]
    public bool HasZeitwünsche => _klasse.HasZeitwünsche.Invoke(this.Periode);
    public int? Klassengruppe => _klasse.Klassengruppe[this.Periode];
    [Display(Name = "Statistik-Kennzeichen")]
    public Statistikkennzeichen StatistikKennzeichen => _klasse.StatistikKennzeichen;
    [Browsable(false)]
    public ICollection<UnterrichtsZeileViewModel> Unterrichtszeilen
        => _unterrichtsZeilen.Value;
    public string Text => _klasse.Text;
    [Browsable(false)]
    public string Alias => _klasse.Alias;
    [Browsable(false)]
    public string Abteilung => _klasse.Abteilung[this.Periode]?.ToString();
    [Browsable(false)]
    public double Faktor => _klasse.Faktor[this.Periode];
    [Browsable(false)]
    public string Hauptklasse => string.Join("; ", _klasse.Hauptklasse.Select(k => k.Name));

    #region Display Strings (only)
    [Browsable(false)]
    public string DatumVon => Date.Start?.ToString("d", System.Globalization.CultureInfo.CurrentCulture) ?? string.Empty;
    [Browsable(false)]
    public string DatumBis => Date.End?.ToString("d", System.Globalization.CultureInfo.CurrentCulture) ?? string.Empty;

    /// <summary>
    /// If no counts are stored for the period, three zeros are used, so the indexed properties
    /// below and the total read 0 instead of failing.
    /// </summary>
    private int[] AnzahlSchüler => _klasse.AnzahlSchüler[this.Periode] ?? [0, 0, 0];
    [Browsable(false)]
    public int SchülerMännlich => this.AnzahlSchüler[0];
    [Browsable(false)]
    public int SchülerWeiblich => this.AnzahlSchüler[1];
    [Browsable(false)]
    public int SchülerDivers => this.AnzahlSchüler[2];
    [Browsable(false)]
    public int SchülerGesamt => AnzahlSchüler.Sum();
    #endregion Display Strings

    private readonly Lazy<ICollection<GehalteneStundeViewModel>> _gehalteneStunden;
    [Browsable(false)]
    public ICollection<GehalteneStundeViewModel> GehalteneStunden => this._gehalteneStunden.Value;

    [Browsable(false)]
    public Zeitraster Zeitraster => _klasse.Zeitraster;

    private readonly Lazy<ICollection<UnterrichtsZeileViewModel>> _unterrichtsZeilen;
}
