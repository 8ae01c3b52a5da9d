/*
 * Presents a lesson sequence with its name, kind and weekly hours, and joins its lessons, classes
 * and subjects into text separated by a comma and a space.
 */
using System.ComponentModel.DataAnnotations;

using ZALVOTRO.ComponentModel.MVVM;
using ZALVOTRO.School.Untis;

namespace ZALVOTRO.UntisTool.Modul.Untis.ViewModels;


public class UnterrichtsfolgeViewModel(Unterrichtsfolge unterrichtsfolge) : ViewModel<Unterrichtsfolge>(unterrichtsfolge)
{
	public string Name => Model.Name;

	public UnterrichtsfolgenArt Art => Model.Art;

	public double Wochenstunden => Model.Wochenstunden;

	public string Unterrichte => string.Join(", ", Model.Unterrichte);

	[Display(Name = "Klasse(n)")]
	public string Klassen => string.Join(", ", Model.Klassen);

	public string Fächer => string.Join(", ", Model.Fächer);
}
