/*
 * Converts between stored text and CryptString on Windows. Incoming strings are decrypted through
 * the Encrypted setter, and outgoing values are the encrypted Base64 form.
 */
using System.ComponentModel;
using System.Diagnostics.CodeAnalysis;
using System.Globalization;

namespace ZALVOTRO.Crypt;

[System.Runtime.Versioning.SupportedOSPlatform("windows")]
public class CryptStringConverter : TypeConverter
{
    public override bool CanConvertFrom(ITypeDescriptorContext? context, Type sourceType)
    {
        return sourceType == typeof(string) || base.CanConvertFrom(context, sourceType);
    }

    public override object? ConvertFrom(
        ITypeDescriptorContext? context,
        CultureInfo? culture,
        object value)
    {
        if (value == null)
        {
            // A null source yields an instance with empty plain text rather than null.
            return new CryptString();
        }

        if (value is not string text)
        {
            return base.ConvertFrom(context, culture, value);
        }

        // Text that cannot be decrypted does not throw here; it leaves Decrypted empty.
        return new CryptString { Encrypted = text };
    }

    public override bool CanConvertTo(ITypeDescriptorContext? context, [NotNullWhen(true)] Type? destinationType)
    {
        return destinationType == typeof(string) || base.CanConvertTo(context, destinationType);
    }

    public override object? ConvertTo(ITypeDescriptorContext? context, CultureInfo? culture, object? value, Type destinationType)
    {
        if (value is not CryptString cryptString)
        {
            return base.ConvertTo(context, culture, value, destinationType);
        }

        // Any CryptString yields its encrypted text, whatever destinationType was asked for.
        return cryptString.Encrypted;
    }
}
