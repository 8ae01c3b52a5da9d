/*
 * Converts collections to text: a string target takes the value's own ToString, while any other
 * case goes to the base converter.
 */
using System.ComponentModel;
using System.Globalization;

namespace ZALVOTRO.ComponentModel;

public class EnumerableConverter
    : CollectionConverter
{
    /// <inheritdoc/>
    public override object? ConvertTo(ITypeDescriptorContext? context,
        CultureInfo? culture, object? value, Type destinationType)
    {
        if (destinationType == typeof(string) && value != null)
            return value.ToString();

        // The base result is turned into a string whatever destinationType asks for, so this
        // returns a string or null.
        return base.ConvertTo(context, culture, value, destinationType)?.ToString();
    }
}
