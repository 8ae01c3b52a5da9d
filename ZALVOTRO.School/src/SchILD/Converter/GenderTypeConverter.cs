/*
 * Converts between SchILD gender codes and the Gender enum for TypeConverter-based conversion.
 * Reading accepts either a digit or a letter code, and writing produces the digit form. A value
 * read as "w" is therefore written back as "4".
 */
using System;
using System.ComponentModel;
using System.Globalization;
using ZALVOTRO.Contact;
namespace ZALVOTRO.School.SchILD.Converter;
public class GenderTypeConverter : TypeConverter
{
    public override bool CanConvertFrom(ITypeDescriptorContext? context, Type sourceType)
    {
        return sourceType == typeof(string) || base.CanConvertFrom(context, sourceType);
    }

    public override object? ConvertFrom(ITypeDescriptorContext? context, CultureInfo? culture, object value)
    {
        if (value is string s)
        {
            // Trim and ToUpperInvariant make " m " and "M" equal. An unknown code such as "F"
            // throws NotImplementedException rather than returning null.
            return s.Trim().ToUpperInvariant() switch
            {
                "3" or "M" => Gender.Male,
                "4" or "W" => Gender.Female,
                "5" or "D" => Gender.Diverse,
                "6" or "X" => Gender.notSpecified,
                _ => throw new NotImplementedException($"Das Geschlecht '{s}' ist in der SchILD-Logik nicht definiert."),
            };
        }

        return base.ConvertFrom(context, culture, value);
    }

    public override bool CanConvertTo(ITypeDescriptorContext? context, Type? destinationType)
    {
        return destinationType == typeof(string) || base.CanConvertTo(context, destinationType);
    }

    public override object? ConvertTo(ITypeDescriptorContext? context, CultureInfo? culture, object? value, Type? destinationType)
    {
        if (destinationType == typeof(string) && value is Gender gender)
        {
            // Only the four digit codes are produced. A Gender value outside these four members
            // throws NotImplementedException.
            return gender switch
            {
                Gender.Male => "3",
                Gender.Female => "4",
                Gender.Diverse => "5",
                Gender.notSpecified => "6",
                _ => throw new NotImplementedException(),
            };
        }
        return base.ConvertTo(context, culture, value, destinationType);
    }
}
