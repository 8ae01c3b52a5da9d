/*
 * A collection of named periodic elements whose key is the first cell of a row. Prepare turns a
 * row into that string key or rejects the row.
 */
using System.ComponentModel;
using ZALVOTRO.ComponentModel;

namespace ZALVOTRO.School.Untis.Abstraction;

/// <summary>
/// Eine Sammlung von benannten periodischen <typeparamref name="TItem"/>-Objekten
/// im Untis-Stundenplanformat.
/// </summary>
[TypeConverter(typeof(EnumerableConverter))]
public class NamedPeriodicUntisElementCollection<TItem>(Stundenplan plan)
    : PeriodicUntisElementCollection<string, TItem>(plan)
    where TItem : NamedPeriocUntisElement
{
    /// <inheritdoc/>
    protected override bool Prepare(ReadOnlySpan<string> cells,
        out string key)
    {
        // Checked first because indexing cells[0] on an empty span would throw.
        if (cells.Length == 0)
        {
            key = string.Empty;
            return false;
        }

        key = cells[0];
        // IsNullOrEmpty rejects "" but accepts a cell of spaces. So ["Mathe"] yields key "Mathe"
        // and true, while [""] yields false.
        return !string.IsNullOrEmpty(key);
    }
}
