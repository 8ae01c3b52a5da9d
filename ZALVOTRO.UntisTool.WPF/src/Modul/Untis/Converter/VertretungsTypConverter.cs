using System.Globalization;
using System.Windows.Data;
using ZALVOTRO.School.Untis;

namespace ZALVOTRO.UntisTool.WPF.Modul.Untis.Converter;

/// <inheritdoc />
[ValueConversion(typeof(VertretungsTyp), typeof(string))]
internal sealed class VertretungsTypConverter : IValueConverter
{
    /// <inheritdoc />
    public object Convert(
        object value,
        Type targetType,
        object parameter,
        CultureInfo culture)
    {
        // Any other value, including null, yields null.
        if (value is not VertretungsTyp typ)
            return null;

        // Wraps the value's text in asterisks: a member named Foo is shown as "*Foo*".
        return $"*{typ}*";
    }

    /// <inheritdoc />
    public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
    {
        // One-way only; converting back throws.
        throw new NotImplementedException();
    }
}
