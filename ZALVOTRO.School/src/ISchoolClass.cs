namespace ZALVOTRO.School;

/// <summary>
/// A class is a student group that also carries a name.
/// </summary>
public interface ISchoolClass : IStudentGroup
{
    /// <summary>
    /// Der Name der Klasse.
    /// </summary>
    string Name { get;set; }
}
