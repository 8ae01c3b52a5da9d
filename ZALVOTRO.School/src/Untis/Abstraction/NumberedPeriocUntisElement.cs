using System.Diagnostics;
using System.Globalization;

namespace ZALVOTRO.School.Untis.Abstraction;

/// <summary>
/// Ein nummeriertes, periodisches
/// Untis-<see href="https://de.wikipedia.org/wiki/Stundenplan">Stundenplan</see>-Element .
/// </summary>
[DebuggerDisplay("Nr. {Number}")]
public abstract class NumberedPeriocUntisElement
    : CustomPeriodicUntisElement<int>
{
    /// <summary>
    /// Obligatorischer Konstruktor.
    /// </summary>
    /// <param name="plan">
    /// Der <see cref="Stundenplan"/>, welchem dieses Element angehört.
    /// </param>
    /// <param name="number">Die Nummer (Schlüssel) dieses Elements.</param>
    protected NumberedPeriocUntisElement(Stundenplan plan, int number)
        : base(plan, number) { }

    /// <inheritdoc/>
    public override string ToString()
        => Number.ToString(CultureInfo.InvariantCulture);

    /// <summary>
    /// Alias for Key; changing it reorders the element in periodic exports.
    /// </summary>
    public int Number
    {
        get => Key;
        set => Key = value;
    }
}
