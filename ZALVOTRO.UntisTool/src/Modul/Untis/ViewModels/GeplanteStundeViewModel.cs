using ZALVOTRO.ComponentModel.MVVM;
using ZALVOTRO.School;
using ZALVOTRO.School.Untis;

namespace ZALVOTRO.UntisTool.Modul.Untis.ViewModels;

/// <summary>
/// View model representing a planned lesson slot in the timetable grid. Provides the day and hour position of the plan entry.
/// </summary>
public class GeplanteStundeViewModel(GeplanteStunde geplanteStunde) : ViewModel<GeplanteStunde>(geplanteStunde)
{
    /// <summary>Gets the position (day and hour) of the planned lesson.</summary>
    public DayAndHour Position => Model.Position;
}
