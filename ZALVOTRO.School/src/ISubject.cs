namespace ZALVOTRO.School;

/// <summary>
/// A subject identified by its name.
/// </summary>
public interface ISubject
{
    /// <summary>
    /// Der Name des Faches.
    /// </summary>
    string Name { get; set; }
}
