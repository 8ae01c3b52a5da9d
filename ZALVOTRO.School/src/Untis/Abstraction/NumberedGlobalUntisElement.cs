using System.Diagnostics;
using System.Globalization;

namespace ZALVOTRO.School.Untis.Abstraction;

/// <summary>
/// Ein nummeriertes, globales
/// Untis-<see href="https://de.wikipedia.org/wiki/Stundenplan">Stundenplan</see>-Element .
/// </summary>
[DebuggerDisplay("Nr. {Number}")]
public abstract class NumberedGlobalUntisElement
    : CustomGlobalUntisElement<int>
{
    /// <inheritdoc/>
    public override string ToString()
        => Number.ToString(CultureInfo.InvariantCulture);

    /// <summary>
    /// Obligatorischer Konstruktor.
    /// </summary>
    /// <param name="plan">
    /// Der <see cref="Stundenplan"/>, welchem dieses Element angehört.
    /// </param>
    [Obsolete("Number/key sollte angegeben werden!")]
    protected NumberedGlobalUntisElement(Stundenplan plan)
        : base(plan)
    { }

    /// <summary>
    /// Obligatorischer Konstruktor.
    /// </summary>
    /// <param name="plan">
    /// Der <see cref="Stundenplan"/>, welchem dieses Element angehört.
    /// </param>
    /// <param name="key">Der (eindeutige) Schlüssel dieses Elements.</param>
    protected NumberedGlobalUntisElement(Stundenplan plan, int key)
        : base(plan, key) { }

    /// <summary>
    /// Die (eindeutige) Nummer (Schlüssel) dieses Elements.
    /// </summary>
    public int Number
    {
        // Number and Key are the same storage; renumbering changes the sort position on export.
        get => Key;
        set => Key = value;
    }
}
