using System;

namespace ZALVOTRO.School;
using ZALVOTRO.Core;

/// <summary>
/// Enthält den Namen eines Schuljahrs und dessen Zeitraum.
/// </summary>
public class Schuljahr
{
    public string Name { get; set; }
    /// <summary>
    /// Has no setter and no constructor here, so it keeps its default value.
    /// </summary>
    public Range<DateOnly> Zeitraum { get; }
}
