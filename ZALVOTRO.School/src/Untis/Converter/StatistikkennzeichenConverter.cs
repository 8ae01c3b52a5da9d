/*
 * Type converter that builds a Statistikkennzeichen from any string through its constructor and
 * turns one back into text with its ToString. Other source and destination types go to the
 * TypeConverter base, which throws NotSupportedException for conversions it cannot do.
 */
using System.ComponentModel;
using System.Globalization;

namespace ZALVOTRO.School.Untis.Converter
{
    public class StatistikkennzeichenConverter
        : TypeConverter
    {
        #region Methoden

        public override bool CanConvertFrom(ITypeDescriptorContext? context, Type? sourceType) => sourceType == typeof(string) || base.CanConvertFrom(context, sourceType);

        public override object? ConvertFrom(ITypeDescriptorContext? context, CultureInfo? culture, object? value) => value is not string s ? base.ConvertFrom(context, culture, value) : new Statistikkennzeichen(s);

        public override object? ConvertTo(ITypeDescriptorContext? context, CultureInfo? culture, object? value, Type destinationType) =>
            destinationType == typeof(string) && value is Statistikkennzeichen sk ? sk.ToString() : base.ConvertTo(context, culture, value, destinationType);
        #endregion
    }
}
