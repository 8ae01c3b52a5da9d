namespace ZALVOTRO.School;

/// <summary>
/// A room identified by its name.
/// </summary>
public interface IRoom
{
    /// <summary>
    /// Der Name des Raumes.
    /// </summary>
    string Name { get;set; }
}
