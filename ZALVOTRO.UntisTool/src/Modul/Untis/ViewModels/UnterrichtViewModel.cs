/*
 * Presents a lesson for a table, reading each value from the model on access and joining its
 * classes, teachers and subjects into comma-separated text.
 */
using System.ComponentModel.DataAnnotations;

using ZALVOTRO.ComponentModel.MVVM;
using ZALVOTRO.Core;
using ZALVOTRO.School.Untis;

namespace ZALVOTRO.UntisTool.Modul.Untis.ViewModels;


public class UnterrichtViewModel(Unterricht unterricht) : ViewModel<Unterricht>(unterricht)
{
	public int Nummer => Model.Number;

	public double Wochenstunden => Model.Wochenstunden;

	public UntisWert? Wert => Model.Wert;

	[Display(Name = "Statistik-Kennzeichen")]
	public Statistikkennzeichen? StatistikKennzeichen => Model.Statistikkennzeichen;

	/// <summary>
	/// Joined without spaces; each element's ToString decides its text.
	/// </summary>
	public string Klassen => string.Join(",", Model.Klassen);

	public string Lehrer => string.Join(",", Model.Lehrer);

	public string Fach => string.Join(",", Model.Fächer);

	public double Eigenwert => Model.Eigenwert;

	public NullableRange<DateOnly> DateRange => Model.DateRange;

	public UnterrichtsGruppe UnterrichtsGruppe => Model.UnterrichtsGruppe;
}
