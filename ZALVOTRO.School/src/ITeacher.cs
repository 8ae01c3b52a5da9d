namespace ZALVOTRO.School;

/// <summary>
/// Eine Lehrkraft, erkennbar an ihrem Namen.
/// </summary>
public interface ITeacher
{
    /// <summary>
    /// Der Name (das Kürzel) der Lehrkraft.
    /// </summary>
    string Name { get; set; }
}
