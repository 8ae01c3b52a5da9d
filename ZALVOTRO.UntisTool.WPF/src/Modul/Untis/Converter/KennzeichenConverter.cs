using System.Globalization;
using System.Windows.Data;

namespace ZALVOTRO.UntisTool.WPF.Modul.Untis.Converter;

/// <inheritdoc />
[ValueConversion(typeof(string), typeof(bool))]
internal sealed class KennzeichenConverter : IValueConverter
{
    /// <inheritdoc />
    public object Convert(
        object value,
        Type targetType,
        object parameter,
        CultureInfo culture)
    {
        // Yields true only for a string value and a one-character parameter found in it by ordinal
        // comparison: value "AXB" with parameter "X" gives true, while "XY" or a non-string value
        // gives false.
        return value is string source &&
               parameter is string indicators && 
               indicators.Length == 1 &&
               source.Contains(indicators[0], StringComparison.Ordinal);
    }

    /// <inheritdoc />
    public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
    {
        // One-way only.
        throw new NotSupportedException();
    }
}
