using ZALVOTRO.Core;
using System;

namespace ZALVOTRO.School.Untis.Abstraction;

public abstract class CustomAbsenz(Stundenplan plan, int key)
    : NumberedGlobalUntisElement(plan, key)
{
    #region Eigenschaften

    /// <summary>
    /// Span of the absence, with hour precision at both ends.
    /// </summary>
    public Range<DateAndHour> Date { get; set; }
    /// <summary>
    /// Grund der Absenz
    /// </summary>
    public Absenzgrund? Grund { get; set; }
    /// <summary>
    ///  Text der Absenz
    /// </summary>
    public string? Text { get; set; }

    #endregion
}
