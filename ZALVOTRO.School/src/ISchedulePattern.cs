using System;

namespace ZALVOTRO.School;

/// <summary>
/// Decides per calendar day whether a scheduled lesson takes place within its weekly pattern.
/// </summary>
public interface ISchedulePattern
{
    /// <summary>
    /// Ergibt, ob die Stunde am angegebenen Tag aktiv ist.
    /// </summary>
    /// <param name="dateOnly">Ein Datum.</param>
    /// <returns><see langword="true"/>, wenn die Stunde am angegebenen Tag aktiv ist, sonst <see langword="false"/>.</returns>
    bool IsActive(DateOnly dateOnly);
}
