/*
 * Exposes a free-lesson entry's date and absence reason, with its lesson numbers condensed to
 * short text by ToShortString.
 */
using ZALVOTRO.ComponentModel.MVVM;
using ZALVOTRO.Linq;
using ZALVOTRO.School.Untis;

namespace ZALVOTRO.UntisTool.Modul.Untis.ViewModels;


public class StundeFreiViewModel(StundeFrei stundeFrei)
	: ViewModel<StundeFrei>(stundeFrei)
{
	public DateOnly Datum => Model.Datum;

	public string Stunden => Model.Stunden.ToShortString();

	public Absenzgrund Absenzgrund => Model.Absenzgrund;
}
