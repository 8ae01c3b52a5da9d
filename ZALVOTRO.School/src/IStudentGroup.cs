using System.Collections.Generic;

namespace ZALVOTRO.School;

/// <summary>
/// Any set of students that can be listed, such as a class.
/// </summary>
public interface IStudentGroup
{
    /// <summary>
    /// Ergibt die Liste der Schüler der Gruppe.
    /// </summary>
    /// <returns>Eine Liste von Schülern.</returns>
    IEnumerable<IStudent> GetStudents();
}
