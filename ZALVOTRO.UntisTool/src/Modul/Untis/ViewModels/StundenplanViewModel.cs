/*
 * Plain holder pairing a title with the items a timetable view lists.
 */
using ZALVOTRO.School.Untis;

namespace ZALVOTRO.UntisTool.Modul.Untis.ViewModels;


public class StundenplanViewModel<T>
{
	public required string Title { get; init; }

	public required ICollection<T> ItemsSource { get; init; }
}
