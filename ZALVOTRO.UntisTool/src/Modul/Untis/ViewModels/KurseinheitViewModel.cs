using ZALVOTRO.ComponentModel.MVVM;
using ZALVOTRO.Core;
using ZALVOTRO.School;
using ZALVOTRO.School.Untis;
using System.Collections.Generic;

namespace ZALVOTRO.UntisTool.Modul.Untis.ViewModels;

/// <summary>
/// Wrapper for a <see cref="CourseUnit"/> (Kurseinheit). Exposes the assigned
/// teachers, subject, rooms, schedule pattern, date range and the
/// number of weekly lessons via <see cref="CourseUnit.Wochenstunden"/>.
/// </summary>
public sealed class KurseinheitViewModel : ViewModel<CourseUnit>
{
    public KurseinheitViewModel(CourseUnit model) : base(model)
    {
    }

    /// <summary>
    /// Die der Kurseinheit zugeordneten Lehrer.
    /// </summary>
    public IEnumerable<ITeacher> Lehrer
        => Model
            .TeacherAssignments
            .Where(lehrerEinsatz => lehrerEinsatz.Item1 != null)
            .Select(lehrerEinsatz => lehrerEinsatz.Item1);

    /// <summary>
    /// The Lehrer property above skips teacher assignments whose teacher is null, so it can be
    /// shorter than TeacherAssignments.
    /// </summary>
    public ISubject Fach => Model.Subject;
    /// <summary>
    /// This is a double, so weekly lessons can be fractional, for example 1.5.
    /// </summary>
    public double Wochenstunden => Model.Wochenstunden;
    public ICollection<IRoom> Räume => Model.Rooms;
    public ISchedulePattern Unterrichtsgruppe => Model.SchedulePattern;
    public NullableRange<DateOnly> Date => Model.DateRange;
}
