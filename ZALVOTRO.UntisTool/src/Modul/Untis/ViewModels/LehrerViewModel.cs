/*
 * Wraps one Lehrer model for a chosen Periode so grids and detail views can bind to it. Most
 * scalar values are looked up by that period on each read, and the status flags call model
 * delegates with it. The constructor builds three ViewModelCollection wrappers around the
 * teacher's Wertkorrekturen, Anrechnungen and the Lehrbefähigungen of the given period. Dispose
 * releases those wrappers. The display-string region derives text, a balance, a percentage and
 * gender flags from the other properties.
 */
using ZALVOTRO.Contact;
using ZALVOTRO.ComponentModel;
using ZALVOTRO.Extensions;
using ZALVOTRO.School;
using ZALVOTRO.School.Untis;
using System.ComponentModel;
using System.ComponentModel.DataAnnotations;
using ZALVOTRO.ComponentModel.MVVM;

namespace ZALVOTRO.UntisTool.Modul.Untis.ViewModels;

public sealed class LehrerViewModel : CustomUntisPeriodicElementViewModel, IDisposable
{
    private Lehrer _lehrer;
    private bool _disposedValue;

    /// <summary>
    /// Initializes a new instance of the <see cref="LehrerViewModel"/> class.
    /// </summary>
    /// <param name="lehrer">The lecturer to wrap.</param>
    public LehrerViewModel(Lehrer lehrer, Periode periode) : base(periode)
    {
        _lehrer = lehrer;
        // Lehrbefähigungen are taken for the period passed here, so they reflect that period only.
        // Wertkorrekturen and Anrechnungen are not period-indexed.
        this._wertkorrekturen = new(models: _lehrer.Wertkorrekturen);
        this._anrechnungen = new(models: _lehrer.Anrechnungen);
        this._lehrbefähigungen = new(models: _lehrer.Lehrbefähigungen[periode]);
    }

    /// <summary>
    /// Disposes the wrapped objects.
    /// </summary>
    /// <param name="disposing"></param>
    private void Dispose(bool disposing)
    {
        // The flag makes repeated Dispose calls do nothing.
        if (!_disposedValue)
        {
            // Only the public Dispose passes true, so only that path disposes the three
            // collections; either way the flag is set afterwards.
            if (disposing)
            {
                _anrechnungen.Dispose();
                _lehrbefähigungen.Dispose();
                _wertkorrekturen.Dispose();
            }

            _disposedValue = true;
        }
    }

    /// <summary>
    /// Disposes the wrapped objects.
    /// </summary>
    public void Dispose()
    {
        Dispose(disposing: true);
        // Tells the runtime not to finalize this object, since its collections have already been
        // released.
        GC.SuppressFinalize(this);
    }

    /// <summary>
    /// Returns the display name of the wrapped lecturer.
    /// </summary>
    public override string ToString()
    {
        // This gives "Kurzname - Nachname, Vorname", for example "ABC - Muster, Anna".
        return string.Join(" - ", [Kurzname, string.Join(", ", [Nachname, Vorname])]);
    }

    /// <summary>
    /// Unlike the name fields below, the short name comes from the model's Name and does not depend
    /// on the period.
    /// </summary>
    public string Kurzname => _lehrer.Name;
    public string Alias => _lehrer.Alias[Periode];
    public string Nachname => _lehrer.Nachname[Periode];
    public string Vorname => _lehrer.Vorname[Periode];
    public DateOnly? Geburtsdatum => _lehrer.Geburtstag[Periode];
    public Gender? Geschlecht => _lehrer.Geschlecht[Periode];
    [Display(Name = "Markiert (m)")]
    public bool IsMarked => _lehrer.IsMarked.Invoke(Periode);
    [Display(Name = "Fix (X)")]
    public bool IsFixed => _lehrer.IsFixed.Invoke(Periode);
    [Display(Name = "N.Druck. (N)")] 
    public bool IsNotPrintable => _lehrer.IsNotPrintable.Invoke(Periode);
    [Display(Name = "(Z)")]
    public bool HasZeitwünsche => _lehrer.HasZeitwünsche.Invoke(Periode);
    [Display(Name = "Ignore (i)")]
    public bool IsIgnored => _lehrer.IsIgnored.Invoke(Periode);
    [Display(Name = "Abt.")]
    public string Abteilung => _lehrer.Abteilungen.ToString();
    public string Beschreibung => _lehrer.Beschreibung[Periode]?.Langname;
    [Display(Name = "Soll/Woche", Description = "Effektive Sollstunden/Woche")]
    public double WochenSoll => _lehrer.WochenSoll[Periode];
    [Display(Name = "Wert =", Description = "Errechnete Werteinheiten der aktiven Periode (Unterricht + Anrechnungen")]
    public double WochenWert => _lehrer.WochenWert;
    [Display(Name = "Statistik-Kennzeichen")]
    public Statistikkennzeichen StatistikKennzeichen => _lehrer.Statistikkennzeichen[Periode];

    private readonly ViewModelCollection<Wertkorrektur, WertkorrekturViewModel> _wertkorrekturen;
    [Browsable(false)]
    public ICollection<WertkorrekturViewModel> Wertkorrekturen => _wertkorrekturen;

    private readonly ViewModelCollection<Anrechnung, AnrechnungViewModel> _anrechnungen;
    [Browsable(false)]
    public ICollection<AnrechnungViewModel> Anrechnungen => _anrechnungen;

    private readonly ViewModelCollection<Lehrbefähigung, LehrbefähigungViewModel> _lehrbefähigungen;
    [Browsable(false)]
    public ICollection<LehrbefähigungViewModel> Lehrbefähigungen => _lehrbefähigungen;
    public string Text => _lehrer.Text[Periode];
    [Display(ShortName = "Pers.Nr", Description = "Personal-Nummer")]
    public string Personalnummer => _lehrer.Personalnummer[Periode];
    public string Titel => _lehrer.Titel[Periode];
    public string EMail => _lehrer.EMail[Periode];
    [Browsable(false)]
    public string Raum => _lehrer.Raum?.Name;
    [Browsable(false)]
    public string Stammschule => _lehrer.Stammschule;
    [Browsable(false)]
    public string Status => _lehrer.Status[Periode];
    [Browsable(false)]
    public double Faktor => _lehrer.Faktor;
    [Browsable(false)]
    public double? Stundensatz => _lehrer.Stundensatz[Periode];

    #region Display Strings (only)
    [Browsable(false)]
    public string GeburtsdatumText => Geburtsdatum?.ToString("d", System.Globalization.CultureInfo.CurrentCulture) ?? string.Empty;
    [Display(Name = "Ist-Soll")]
    public double IstSoll => WochenWert - WochenSoll;
    [Browsable(false)]
    public string IstSollProzent => WochenSoll != 0 ? $"{WochenWert / WochenSoll:P1}" : string.Empty;
    [Browsable(false)]
    public bool IsMännlich => this.Geschlecht == Gender.Male;
    [Browsable(false)]
    public bool IsWeiblich => this.Geschlecht == Gender.Female;
    [Browsable(false)]
    public bool IsDivers => this.Geschlecht == Gender.Diverse;
    #endregion Display Strings
}
