using System.Collections.Generic;

namespace ZALVOTRO.School.Untis.Contracts;

/// <summary>
/// Implemented by items that keep a modifiable collection of absences.
/// </summary>
public interface ISupportsAbsenzen
{
    /// <summary>
    /// Die Absenzen.
    /// </summary>
    ICollection<Absenz> Absenzen { get; }
}
