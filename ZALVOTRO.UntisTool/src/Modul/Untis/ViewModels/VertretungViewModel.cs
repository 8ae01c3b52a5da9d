/*
 * Wraps a Vertretung for grid display. Each property reads through to the model, and the Display
 * and DisplayFormat attributes supply column headers and formats. Date, weekday and hour all come
 * from the model's Position, and AW compares the two values.
 */
using ZALVOTRO.ComponentModel.MVVM;
using ZALVOTRO.School.Untis;
using ZALVOTRO.School.Untis.Abstraction;
using ZALVOTRO.School.Untis.Collections;
using System.ComponentModel.DataAnnotations;

namespace ZALVOTRO.UntisTool.Modul.Untis.ViewModels;

/// <summary>
/// Beschreibt den <see cref="ViewModel{TItem}"/> einer <see cref="Vertretung"/> von WebUntis.
/// </summary>
/// <param name="vertretung">Die als <see cref="ViewModel{TItem}"/> zu verwendende Instanz.</param>
public sealed class VertretungViewModel(Vertretung vertretung) : ViewModel<Vertretung>(vertretung)
{
    #region 'Numbered'

    /// <summary>
    /// Ruft eine ordinale Zahl ab.
    /// </summary>
    [Display(ShortName = "Vtr.-Nr")]
    public int Vertretungsnummer => Model.Number;

    #endregion

    [Display(Name = "Art der Vertretung")]
    public string VertretungsTyp => Model.Art.ToString();

    /// <summary>
    /// Formatted as day.month.four-digit year.
    /// </summary>
    [DisplayFormat(DataFormatString = "dd.MM.yyyy")]
    public DateOnly Datum => Model.Position.Date;

    /// <summary>
    /// Derived from the same Position date, so it always agrees with Datum.
    /// </summary>
    public DayOfWeek Tag => Model.Position.Date.DayOfWeek;

    [Display(Name = "Std.")]
    public int Stunde => Model.Position.Hour;

    [Display(Name = "statt Fach")]
    public Fach StattFach => Model.StattFach;

    public Fach Fach => Model.Fach;

    [Display(Name = "(Lehrer)")]
    public Lehrer StattLehrer => Model.StattLehrer;

    [Display(Name = "Vertreter")]
    public Lehrer Lehrer => Model.Lehrer;

    [Display(Name = "(statt Klasse(n))")]
    public KlassenCollection StattKlassen => Model.StattKlassen;

    [Display(Name = "Klasse(n)")]
    public KlassenCollection Klassen => Model.Klassen;

    [Display(Name = "(Raum)")]
    public RaumCollection StattRäume => Model.StattRäume;

    [Display(Name = "Raum")]
    public RaumCollection Räume => Model.Räume;

    [Display(Name = "Statistik")]
    public Statistikkennzeichen StatistikKennzeichen => Model.StatistikKennzeichen;

    [Display(Name = "Text")]
    public string? Text => Model.Text;

    [Display(Name = "Grund")]
    public Absenzgrund Grund => Model.Grund;

    [Display(Name = "Neu")]
    public bool IsNeu => Model.IsNeu;

    [Display(Name = "N.Druck (N)")]
    public bool IsNichtDrucken => Model.IsNichtDrucken;

    /// <summary>
    /// Both values use three decimals; for example 0.5 shows as 0.500.
    /// </summary>
    [DisplayFormat(DataFormatString = "{0:0.000}")]
    public double Wert => Model.Wert;

    [DisplayFormat(DataFormatString = "{0:0.000}")]
    public double WertUnterricht => Model.WertUnterricht;

    /// <summary>
    /// True when the substitution value differs from the lesson value; for example Wert 0.5 and
    /// WertUnterricht 1.0 give true. The comparison is exact on doubles, so even tiny rounding
    /// differences count.
    /// </summary>
    public bool AW => Model.Wert != Model.WertUnterricht;

    /// <summary>
    /// Exposes the model's Vorzeichen under another name and may be null.
    /// </summary>
    public string? Zähler => Model.Vorzeichen;

    public Schülergruppe Schülergruppe => Model.Schülergruppe;

    /// <summary>
    /// Null when the substitution has no lesson.
    /// </summary>
    public int? Unterrichtsnummer => Model.Unterricht?.Number;
}
