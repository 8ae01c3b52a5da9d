namespace ZALVOTRO.School;

/// <summary>
/// Ein Schüler, erkennbar an seinem Namen.
/// </summary>
public interface IStudent
{
    /// <summary>
    /// Der Name (Schlüssel) des Schülers.
    /// </summary>
    string Name { get; set; }
}
