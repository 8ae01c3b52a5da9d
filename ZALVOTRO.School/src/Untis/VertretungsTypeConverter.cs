/*
 * Converts VertretungsTyp values through the base EnumConverter, but replaces any non-null value's
 * string conversion with that value's own ToString text.
 */
using System.ComponentModel;
using System.Globalization;


namespace ZALVOTRO.School.Untis;

/// <summary>
/// Konverter <see cref="EnumConverter"/> für eine <see cref="VertretungsTyp"/> im DataGrid.
/// </summary>
public class VertretungsTypeConverter() : EnumConverter(typeof(VertretungsTyp))
{
    /// <inheritdoc/>
    public override object? ConvertTo(ITypeDescriptorContext? context, CultureInfo? culture, object? value, Type? destinationType)
    {
        var result = base.ConvertTo(context, culture, value, destinationType);
        // A null value or non-string target keeps the base result unchanged.
        if (value != null && destinationType == typeof(string))
        {
            result = value.ToString() ?? "";
        }
        return result;
    }
}
