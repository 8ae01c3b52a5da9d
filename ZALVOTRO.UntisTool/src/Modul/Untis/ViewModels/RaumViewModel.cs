/*
 * Presents a room for one period, reading most values from the model's period-indexed members with
 * the base class's Periode. The constructor rejects a null room. The marked flag is computed once
 * and cached, unlike the other flags, which are evaluated on every read.
 */
using ZALVOTRO.School.Untis;
using System.ComponentModel;
using System.ComponentModel.DataAnnotations;

namespace ZALVOTRO.UntisTool.Modul.Untis.ViewModels;

public sealed class RaumViewModel : CustomUntisPeriodicElementViewModel
{
    private readonly System.Lazy<bool> _isMarked;
    private readonly Raum _raum;

    public override string ToString()
    {
        return Name ?? "";
    }

    public RaumViewModel(Raum raum, Periode periode) : base(periode)
    {
        this._raum = raum ?? throw new System.ArgumentNullException(nameof(raum));
        // The delegate runs on the first read of IsMarked, and that result is returned on every
        // later read.
        this._isMarked = new(() => this._raum.IsMarked.Invoke(Periode));
    }

    public string Beschreibung => this._raum.Beschreibung[this.Periode]?.Langname;
    [Display(Name = "(Z)")]
    public bool HasZeitwünsche => this._raum.HasZeitwünsche.Invoke(this.Periode);
    [Display(Name = "Markiert (m)")]
    public bool IsMarked => this._isMarked.Value;
    [Display(Name = "Fix (X)")]
    public bool IsFixed => this._raum.IsFixed.Invoke(this.Periode);
    [Display(Name = "N.Druck. (N)")] 
    public bool IsNotPrintable => this._raum.IsNotPrintable.Invoke(this.Periode);
    public string Langname => this._raum.Langname[this.Periode];
    public string Name => this._raum.Name;
    [Display(Name = "Statistik-Kennzeichen")]
    public Statistikkennzeichen StatistikKennzeichen => this._raum.StatistikKennzeichen[this.Periode];
    public string Text => this._raum.Text[this.Periode];
    [Browsable(false)]
    public string Alias => this._raum.Alias;
    [Browsable(false)]
    public string Abteilungen => this._raum.Abteilungen.ToString() ?? string.Empty;
    public string Ausweichraum => this._raum.Ausweichraum[this.Periode]?.Name;
    public int? Raumgewicht => this._raum.Raumgewicht[this.Periode];
    [Browsable(false)]
    public int? Kapazität => this._raum.Kapazität[this.Periode];
    /// <summary>
    /// If no corridors are stored for the period, an empty list stands in, so the result is an
    /// empty string; otherwise the names are joined with "; ".
    /// </summary>
    public string Gänge => string.Join("; ", (this._raum.Gänge[this.Periode] ?? new List<Gang>()).Select(gang => gang.Name));
}
