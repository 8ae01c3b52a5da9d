/*
 * Groups lessons into courses. Each lesson is merged into the course that has the same student
 * group and subject, or into a newly appended one. The lesson is then stored there as one
 * CourseUnit.
 */
using System;
using System.Collections.Generic;

namespace ZALVOTRO.School;
using System.Linq;

/// <summary>
/// Eine Liste von <see cref="Course"/>.
/// </summary>
public class CourseCollection : List<Course>
{
    /// <summary>
    /// Fügt einen Unterricht zur Liste hinzu.
    /// </summary>
    /// <param name="lesson">Der Unterricht.</param>
    public Course Add(ILesson lesson)
    {
        ArgumentNullException.ThrowIfNull(lesson);
        // A lesson joins an existing course only when both its student group and its subject match
        // by ==, so two lessons with the same pair end up as two units of one course.
        Course course = this.FirstOrDefault(course => lesson.StudentGroup == course.StudentGroup && course.Subject == lesson.Subject);
        if (course is null)
        {
            course = new Course(lesson.Subject, lesson.StudentGroup);
            Add(course);
        }

        CourseUnit unterricht = new(course)
        {
            SchedulePattern = lesson.SchedulePattern,
            DateRange = lesson.DateRange
        };

        foreach (ITeacher teacher in lesson.Teachers)
        {
            // Every teacher starts with a duration of 0, so the lesson's weekly hours are not
            // split among teachers here.
            unterricht.TeacherAssignments.Add((teacher, 0));
        }

        unterricht.Rooms.UnionWith(lesson.Rooms);

        course.CourseUnits.Add(unterricht);
        return course;
    }
}
