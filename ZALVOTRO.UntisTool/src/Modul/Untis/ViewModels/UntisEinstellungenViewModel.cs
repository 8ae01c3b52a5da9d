/*
 * Exposes the timetable's school settings as read-only properties that read the Stundenplan given
 * to the constructor on every access.
 */
using CommunityToolkit.Mvvm.ComponentModel;

using ZALVOTRO.Core;
using ZALVOTRO.School.Untis;

namespace ZALVOTRO.UntisTool.Modul.Untis.ViewModels;


public sealed class UntisEinstellungenViewModel : ObservableObject
{
	private Stundenplan stundenplan;

	public UntisEinstellungenViewModel(Stundenplan stundenplan)
	{
		this.stundenplan = stundenplan;
	}

	public string Header1 => stundenplan.Header1;

	public string Header2 => stundenplan.Header2;

	public Range<DateOnly> Schuljahr => stundenplan.Schuljahr;

	public int? Schulnummer => stundenplan.Schulnummer;

	public string SchulName => stundenplan.Schulname;

	public string Schultyp => stundenplan.Schultyp;

	public int Wochenperiodizität => stundenplan.Wochenperiodizität;
}
