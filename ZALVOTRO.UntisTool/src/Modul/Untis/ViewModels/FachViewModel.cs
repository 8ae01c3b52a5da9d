/*
 * Presents a Fach's settings as grid columns by reading each value from Model. Display short names
 * keep the many flag columns narrow.
 */
using System.ComponentModel.DataAnnotations;
using ZALVOTRO.ComponentModel;
using ZALVOTRO.ComponentModel.DataAnnotations;
using ZALVOTRO.School.Untis;

namespace ZALVOTRO.UntisTool.Modul.Untis.ViewModels;

public sealed class FachViewModel(Fach fach) : CustomUntisElementViewModel<Fach>(fach)
{
    /// <summary>
    /// Used wherever the item is shown as text, e.g. name "M" and long name "Mathematik" give "M -
    /// Mathematik".
    /// </summary>
    public override string ToString() => Name + " - " + Langname;

    public string Name => Model.Name;
    public string Langname => Model.Langname;
    public Raum? Raum => Model.Raum;
    public FachGruppe Fachgruppe => Model.Fachgruppe;
    /// <summary>
    /// N3 shows three decimals, e.g. 1.5 becomes 1.500 with the culture's separator, and the column
    /// is right-aligned.
    /// </summary>
    [DisplayFormat(DataFormatString = "N3"), Align(TextAlignment.Right)]
    public double Faktor => Model.Faktor;
    public string Alias => Model.Alias;
    /// <summary>
    /// Shown as its string form, falling back to an empty string when that form is null.
    /// </summary>
    public string Abteilungen => Model.Abteilungen.ToString() ?? "";

    [Display(ShortName = "Bereit.")]
    public bool IsBereitschaft => Model.IsBereitschaft;

    [Display(ShortName = "D-Bereit.")]
    public bool IsBereitschaftImDeputat => Model.IsBereitschaftImDeputat;

    [Display(ShortName = "(X) Fixiert")]
    public bool IsFixed => Model.IsFixed;

    [Display(ShortName = "N. Vertr.")]
    public bool IsKeineVertretung => Model.IsKeineVertretung;

    [Display(ShortName = "Markiert")]
    public bool IsMarked => Model.IsMarked;

    [Display(ShortName = "N. zählen")]
    public bool IsEntfallNichtZählen => Model.IsEntfallNichtZählen;
    [Display(Name = "Statistik-Kennzeichen")]
    public Statistikkennzeichen StatistikKennzeichen => Model.StatistikKennzeichen;
    public string Text => Model.Text;

    [Display(Name = "(Z)")]
    public bool HasZeitwünsche => Model.HasZeitwünsche;

    [Display(Name = "N.Druck. (N)")]
    public bool IsNotPrintable => Model.IsNotPrintable;
}
