using System;
using System.Collections.Generic;

namespace ZALVOTRO.School;

/// <summary>
/// Beschreibt einen Kurs, d. h. eine Teilmenge einer STG, die am Unterricht in einem Fach teilnimmt.
/// Definiert den Unterricht in einem Fach für die zugehörigen Schulklassen.
/// </summary>
/// <seealso cref="ICourse"/>
public class Course : ICourse
{
    /// <summary>
    /// Die Menge der Schulklassen, aus denen die Schüler in diesem Kurs stammen.
    /// </summary>
    public HashSet<ISchoolClass> SchoolClass { get; } = [];

    /// <summary>
    /// Filled by callers such as CourseCollection.Add, one unit per imported lesson; the course
    /// itself never adds to it.
    /// </summary>
    public ICollection<CourseUnit> CourseUnits { get; } = [];

    /// <summary>
    /// Erstellt eine neue Instanz der <see cref="Course"/>-Klasse für eine Schülergruppe.
    /// </summary>
    /// <param name="subject">Das Fach.</param>
    /// <param name="studentGroup">Die Schülergruppe.</param>
    public Course(ISubject subject, IStudentGroup studentGroup)
    {
        // This constructor leaves SchoolClass as an empty set, so a course built from a student
        // group carries no classes.
        Subject = subject;
        this.StudentGroup = studentGroup;
    }

    /// <summary>
    /// Erstellt eine neue Instanz der <see cref="Course"/>-Klasse für mehrere STGs.
    /// </summary>
    /// <param name="subject">Das Fach.</param>
    /// <param name="schoolClasses">Die STGs.</param>
    public Course(ISubject subject, IEnumerable<ISchoolClass> schoolClasses)
    {
        // Checked first so a null sequence fails before Subject is set; duplicate classes collapse
        // in the set.
        ArgumentNullException.ThrowIfNull(schoolClasses);
        Subject = subject;
        HashSet<ISchoolClass> set = [];
        foreach (var item in schoolClasses)
        {
            set.Add(item);
        }
        SchoolClass = set;

    }


    /// <summary>
    /// Null when the course was built from school classes rather than a student group.
    /// </summary>
    public IStudentGroup? StudentGroup { get; }
    public ISubject Subject { get; }
}
