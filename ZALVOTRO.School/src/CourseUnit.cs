using System;
using System.Collections.Generic;

using ZALVOTRO.Core;

namespace ZALVOTRO.School;

/// <summary>
/// Beschreibt den Unterricht in einem Kurs. Der Kurs wird von mehreren Schulklassen besucht,
/// der Unterricht wird aber z.B. durch Stufengemeinschaften, Epochalunterricht oder Blockstunden
/// oftmals anders abgehalten als das Fach in der Klasse.
/// </summary>
public class CourseUnit
{
    /// <summary>
    /// Initialisiert eine neue Instanz der <see cref="CourseUnit"/> Klasse.
    /// </summary>
    /// <param name="course">Der zugehörige Kurs.</param>
    public CourseUnit(Course course)
    {
        // Subject is read through Course, so a unit without a course could not answer it.
        Course = course ?? throw new ArgumentNullException(nameof(course));
        TeacherAssignments = [];
        Rooms = [];
    }

    /// <summary>
    /// Gibt den Kurs zurück, d. h. den Unterricht der Klasse in einem Fach, sowie die SGen im Kurs.
    /// </summary>
    public Course Course { get; }

    /// <summary>
    /// Delegates to the course, so all units of one course always share its subject.
    /// </summary>
    public ISubject Subject => Course.Subject;

    /// <summary>
    /// Gibt die Anzahl der Unterrichtsstunden pro Woche im Kurs für dieses Unterrichtselement an.
    /// </summary>
    /// <value>Zahl mit Nachkommastelle.</value>
    public double Wochenstunden { get; set; }

    /// <summary>
    /// Gibt die Lehrkräfte in diesem Unterrichtsobjekt und ihre Wochenstundenzahl zurück.
    /// </summary>
    public ICollection<(ITeacher Teacher, double Duration)> TeacherAssignments { get; }

    /// <summary>
    /// Räume zur Verfügung für den Unterricht.
    /// </summary>
    public HashSet<IRoom> Rooms { get; }

    /// <summary>
    /// Zeitraum, in dem der Unterricht stattfindet.
    /// </summary>
    public NullableRange<DateOnly> DateRange { get; set; }
    /// <summary>
    /// No default is set here; it stays null until the creator assigns it.
    /// </summary>
    public ISchedulePattern SchedulePattern { get; set; }
}
