/*
 * Lets TypeConverter-based consumers turn text into AlphaNumString and back. String is the only
 * type handled here; every other source or destination type falls through to the base converter.
 */
using System.ComponentModel;
using System.Diagnostics.CodeAnalysis;
using System.Globalization;

namespace ZALVOTRO.Core;

public class AlphaNumStringConverter : TypeConverter
{
    public override bool CanConvertTo(ITypeDescriptorContext? context, [NotNullWhen(true)] Type? destinationType)
    {
        if (destinationType == typeof(string))
        {
            return true;
        }
        
        return base.CanConvertTo(context, destinationType);
    }

    public override object? ConvertTo(ITypeDescriptorContext? context, CultureInfo? culture, object? value, Type destinationType)
    {
        if (destinationType == typeof(string) && value is AlphaNumString ansi)
        {
            // The implicit conversion yields Value, so a null-backed instance becomes an empty
            // string.
            return (string)ansi;
        }

        return base.ConvertTo(context, culture, value, destinationType);
    }

    public override bool CanConvertFrom(ITypeDescriptorContext? context, Type sourceType)
    {
        if (sourceType == typeof(string))
        {
            return true;
        }
        
        return base.CanConvertFrom(context, sourceType);
    }

    public override object? ConvertFrom(ITypeDescriptorContext? context, CultureInfo? culture, object value)
    {
        if (value is string s)
        {
            // A null value does not match this pattern and goes to the base converter instead.
            return new AlphaNumString(s);
        }

        return base.ConvertFrom(context, culture, value);
    }
}
