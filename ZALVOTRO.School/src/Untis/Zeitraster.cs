using System.Collections.ObjectModel;

using ZALVOTRO.Core;
using ZALVOTRO.School.Untis.Abstraction;

namespace ZALVOTRO.School.Untis;

/// <summary>
/// Zeitraster, was definiert wann welche Stunden stattfindet.
/// </summary>
public class Zeitraster(Stundenplan plan, string name) : NamedGlobalUntisElement(plan, name)
{
    /// <summary>
    /// Indexed by (int)DayOfWeek, Sunday 0 to Saturday 6; slots stay null for days not imported.
    /// </summary>
    private readonly ZeitrasterTag?[] _tage = new ZeitrasterTag[7];

    /// <summary>
    /// Liste mit Bezeichnungen der Stunden.
    /// </summary>
    /// <remarks>
    /// Kann für den Ausdruck von Dokumenten verwendet werden.
    /// </remarks>
    public Collection<string> Bezeichnungen { get; } = [];

    /// <inheritdoc/>
    public override string ToString() => Name;

    /// <summary>
    /// Gibt die Tage des Zeitasters zurück.
    /// </summary>
    public IReadOnlyList<ZeitrasterTag?> Tage => _tage;

    /// <summary>
    /// Anzahl der Tage des Zeitrasters.
    /// </summary>
    public int AnzahlTage => Tage.Count(tag => tag != null);

    /// <summary>
    /// Maximale Anzahl der Stunden eines Tages.
    /// </summary>
    public int MaximaleStundenJeTag => Tage.Where(tag => tag != null)!.Select(tag => tag!.Stunden.Count).DefaultIfEmpty().Max();

    /// <summary>
    /// Gibt den <see cref="ZeitrasterTag"/> zurück.
    /// </summary>
    /// <remarks>
    /// Das <see cref="ZeitrasterTag"/> entspricht der Definition eines Tages im <see cref="ZeitrasterTag"/>.
    /// Kann null sein, wenn Tag übersprungen wurde.
    /// </remarks>
    public ZeitrasterTag? GetDay(DayOfWeek day) => Tage[(int)day];

    /// <summary>
    /// Each call imports one day; a second line for the same weekday replaces the earlier one.
    /// </summary>
    internal override void Import(ReadOnlySpan<string> cells)
    {
        var tag = new ZeitrasterTag();
        tag.Import(cells);
        _tage[(int)tag.DayOfWeek] = tag;
    }
}
