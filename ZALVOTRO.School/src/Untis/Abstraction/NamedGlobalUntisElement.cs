using System.Diagnostics;
using System.Diagnostics.CodeAnalysis;

namespace ZALVOTRO.School.Untis.Abstraction;

/// <summary>
/// Ein benanntes, globales
/// Untis-<see href="https://de.wikipedia.org/wiki/Stundenplan">Stundenplan</see>-Element .
/// </summary>
[DebuggerDisplay("{Name}")]
public abstract class NamedGlobalUntisElement
    : CustomGlobalUntisElement<string>
{
    /// <inheritdoc/>
    public override string ToString()
        => Name;

    /// <summary>
    /// Obligatorischer Konstruktor.
    /// </summary>
    /// <param name="plan">
    /// Der <see cref="Stundenplan"/>, welchem dieses Element angehört.
    /// </param>
    protected NamedGlobalUntisElement(Stundenplan plan)
        : base(plan) { }

    /// <summary>
    /// Obligatorischer Konstruktor.
    /// </summary>
    /// <param name="plan">
    /// Der <see cref="Stundenplan"/>, welchem dieses Element angehört.
    /// </param>
    /// <param name="name">Der Name dieses Elements.</param>
    /// <exception cref="ArgumentException">
    /// <paramref name="name"/> ist <see langword="null"/>.
    /// </exception>
    protected NamedGlobalUntisElement(Stundenplan plan, string name)
        : base(plan, name)
    {
        // The base constructor already received name, so a null name is rejected only after the
        // base has run.
        ArgumentNullException.ThrowIfNull(name);
    }

    /// <summary>
    /// Der Name (Schlüssel) dieses Elements.
    /// </summary>
    public string Name
    {
        // Name is just another view of Key; changing it changes the element's key.
        get => Key;
        [param: DisallowNull]
        set
        {
            // Null is rejected, but an empty string is accepted here even though the collection's
            // Prepare treats an empty first cell as invalid.
            ArgumentNullException.ThrowIfNull(value);
            Key = value;
        }
    }
}
