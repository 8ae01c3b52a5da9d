using System.Globalization;
using System.Windows.Data;

namespace ZALVOTRO.UntisTool.WPF.Modul.Untis.Converter;

/// <inheritdoc />
[ValueConversion(typeof(DayOfWeek), typeof(string))]
internal class DayOfWeekConverter : IValueConverter
{
    /// <inheritdoc />
    public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
    {
        // Anything that is not a DayOfWeek, including null, gives null.
        if (value is not DayOfWeek dayOfWeek)
            return null;

        // The day's name in the binding's culture, e.g. "Montag" under de-DE.
        return culture.DateTimeFormat.GetDayName(dayOfWeek);
    }

    /// <inheritdoc />
    public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
    {
        throw new NotImplementedException();
    }
}
