using System;
using System.Windows.Data;
using System.Globalization;

namespace ZALVOTRO.UI.Windows.Data
{
    /// <summary>
    /// Defines the <see cref="DateOnlyToDateTimeConverter" />
    /// </summary>
    [ValueConversion(typeof(DateOnly?), typeof(DateTime?))]
    public class DateOnlyToDateTimeConverter : IValueConverter
    {
        #region Methods

        /// <summary>
        /// Defines the Convert
        /// </summary>
        /// <param name="value">The value<see cref="object"/></param>
        /// <param name="targetType">The targetType<see cref="Type"/></param>
        /// <param name="parameter">The parameter<see cref="object"/></param>
        /// <param name="culture">The culture<see cref="CultureInfo"/></param>
        /// <returns>The <see cref="object?"/></returns>
        public object? Convert(object value, Type targetType, object? parameter, CultureInfo culture)
        {
            if (value is DateOnly date)
            {
                // The time is midnight and the Kind is Unspecified.
                return date.ToDateTime(TimeOnly.MinValue);
            }
            return null;
        }

        /// <summary>
        /// Defines the ConvertBack
        /// </summary>
        /// <param name="value">The value<see cref="object"/></param>
        /// <param name="targetType">The targetType<see cref="Type"/></param>
        /// <param name="parameter">The parameter<see cref="object"/></param>
        /// <param name="culture">The culture<see cref="CultureInfo"/></param>
        /// <returns>The <see cref="object?"/></returns>
        public object? ConvertBack(object value, Type targetType, object? parameter, CultureInfo culture)
        {
            if (value is DateTime dateTime)
            {
                // The time of day is dropped, so 14:30 comes back as midnight on the next Convert.
                return DateOnly.FromDateTime(dateTime);
            }
            return null;
        }
        #endregion
    }
}
