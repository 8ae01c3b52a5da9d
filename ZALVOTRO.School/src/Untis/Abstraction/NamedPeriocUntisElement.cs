using System.Diagnostics;
using System.Diagnostics.CodeAnalysis;

namespace ZALVOTRO.School.Untis.Abstraction;

/// <summary>
/// Ein benanntes, periodisches
/// Untis-<see href="https://de.wikipedia.org/wiki/Stundenplan">Stundenplan</see>-Element .
/// </summary>
[DebuggerDisplay("{Name}")]
public abstract class NamedPeriocUntisElement
    : CustomPeriodicUntisElement<string>
{
    /// <inheritdoc/>
    public override string ToString()
        => Key;

    /// <summary>
    /// Obligatorischer Konstruktor.
    /// </summary>
    /// <param name="plan">
    /// Der <see cref="Stundenplan"/>, welchem dieses Element angehört.
    /// </param>
    /// <param name="name">Der Name dieses Elements.</param>
    /// <exception cref="ArgumentException">
    /// <paramref name="name"/> ist leer.
    /// </exception>
    protected NamedPeriocUntisElement(Stundenplan plan, string name)
        : base(plan, name)
    {
        // Stricter than the global named element: whitespace-only names are also rejected, but
        // only in the constructor, not in the Name setter.
        if (string.IsNullOrWhiteSpace(name))
            throw new ArgumentException(
                "Der Name (Key) eines periodischen Elements darf nicht leer sein.",
                nameof(name));
    }

    /// <summary>
    /// Alias for Key; setting it renames the element and changes how it sorts on export.
    /// </summary>
    public string Name
    {
        get => Key;
        set
        {
            ArgumentNullException.ThrowIfNull(value);
            Key = value;
        }
    }
}
