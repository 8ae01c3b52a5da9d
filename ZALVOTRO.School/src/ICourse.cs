namespace ZALVOTRO.School;

/// <summary>
/// Ein Kurs, d. h. der Unterricht in einem Fach.
/// </summary>
public interface ICourse
{
    /// <summary>
    /// Das Fach des Kurses.
    /// </summary>
    ISubject Subject { get; }
}
