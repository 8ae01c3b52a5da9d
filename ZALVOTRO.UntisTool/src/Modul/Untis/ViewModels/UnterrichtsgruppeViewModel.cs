/*
 * Presents a lesson group's names, flags, factor and validity period, splitting the model's date
 * range into separate Von and Bis values; each flag's caption carries a letter in brackets.
 */
using System.ComponentModel.DataAnnotations;

using ZALVOTRO.ComponentModel.MVVM;
using ZALVOTRO.School.Untis;

namespace ZALVOTRO.UntisTool.Modul.Untis.ViewModels;


public class UnterrichtsgruppeViewModel(UnterrichtsGruppe unterrichtsgruppe) : ViewModel<UnterrichtsGruppe>(unterrichtsgruppe)
{
	public string Name => Model.Name;

	public string Langname => Model.Langname;

	[Display(Name = "Ignore (i)")]
	public bool IsIgnored => Model.IsIgnored;

	public DateOnly Von => Model.Date.Start;

	public DateOnly Bis => Model.Date.End;

	public double Faktor => Model.Faktor;

	[Display(Name = "Fix (X)")]
	public bool IsFixed => Model.IsFixed;

	[Display(Name = "Markiert (m)")]
	public bool IsMarked => Model.IsMarked;
}
