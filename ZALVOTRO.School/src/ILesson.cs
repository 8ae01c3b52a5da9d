using ZALVOTRO.Core;
using System;
using System.Collections.Generic;

namespace ZALVOTRO.School;

/// <summary>
/// A scheduled lesson: one student group and one subject, taught by any number of teachers in any
/// number of rooms.
/// </summary>
public interface ILesson
{
    /// <summary>
    /// Die Gruppe oder Klasse von Schülern.
    /// </summary>
    IStudentGroup StudentGroup { get; }

    /// <summary>
    /// Das unterrichtete Fach.
    /// </summary>
    ISubject Subject { get; }

    /// <summary>
    /// Das Wochen-Schema der geplanten Stunde.
    /// </summary>
    ISchedulePattern SchedulePattern { get; }

    /// <summary>
    /// Der Zeitraum der geplanten Stunde.
    /// </summary>
    NullableRange<DateOnly> DateRange { get; }

    /// <summary>
    /// Die unterrichtenden Lehrer.
    /// </summary>
    IEnumerable<ITeacher> Teachers { get; }

    /// <summary>
    /// Der unterrichtende Raum.
    /// </summary>
    IEnumerable<IRoom> Rooms { get; }
}
