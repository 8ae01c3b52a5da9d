using System.ComponentModel;
using System.Globalization;

namespace ZALVOTRO.School.Untis.Abstraction;

/// <summary>
/// Makes the collection display as its ToString text instead of the default collection description.
/// </summary>
public class NamedPeriocUntisElementCollectionConverter
    : CollectionConverter
{
    /// <inheritdoc/>
    public override object? ConvertTo(ITypeDescriptorContext? context,
        CultureInfo? culture, object? value, Type destinationType)
    {
        // Any non-null value becomes its own ToString, whatever the collection holds.
        if (destinationType == typeof(string) && value != null)
            return value.ToString();

        // Other destination types still get a string result or null, never the base converter's
        // object.
        return base.ConvertTo(context, culture, value, destinationType)?.ToString();
    }
}


/// <summary>
/// Eine Sammlung von benannten periodischen <typeparamref name="TItem"/>-Objekten
/// im Untis-Stundenplanformat.
/// </summary>
[TypeConverter(typeof(NamedPeriocUntisElementCollectionConverter))]
public class NamedPeriodicUntisElementCollection<TItem>(Stundenplan plan)
    : PeriodicUntisElementCollection<string, TItem>(plan)
    where TItem : NamedPeriocUntisElement
{
    /// <inheritdoc/>
    protected override bool Prepare(ReadOnlySpan<string> cells,
        out string key)
    {
        // Same key rule as the global named collection: the first cell, and it must be non-empty.
        if (cells.Length == 0)
        {
            key = string.Empty;
            return false;
        }

        key = cells[0];
        return !string.IsNullOrEmpty(key);
    }
}
