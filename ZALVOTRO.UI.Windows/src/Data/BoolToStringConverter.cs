using System;
using System.Windows.Data;
using System.Globalization;

namespace ZALVOTRO.UI.Windows.Data
{
    /// <summary>
    /// Defines the <see cref="BoolToStringConverter" />
    /// </summary>
    [ValueConversion(typeof(bool?), typeof(string))]
    public sealed class BoolToStringConverter : IValueConverter
    {
        #region Methods

        /// <summary>
        /// Defines the Convert
        /// </summary>
        /// <param name="value">The value<see cref="object"/></param>
        /// <param name="targetType">The targetType<see cref="Type"/></param>
        /// <param name="parameter">The parameter<see cref="object"/></param>
        /// <param name="culture">The culture<see cref="CultureInfo"/></param>
        /// <returns>The <see cref="object"/></returns>
        public object Convert(object value, Type targetType, object? parameter, CultureInfo culture)
        {
            // Null gives an empty string instead of "False", so an unset nullable shows blank.
            if (value == null) return string.Empty;
            if (value is bool boolValue && parameter is string paramString)
            {
                // The parameter is "text for true|text for false"; example: with "Yes|No", true
                // gives "Yes". Any other number of parts falls back to ToString.
                var options = paramString.Split('|');
                if (options.Length == 2)
                {
                    return !boolValue ? options[1] : options[0];
                }
            }
            return value.ToString() ?? string.Empty;
        }

        /// <summary>
        /// Defines the ConvertBack
        /// </summary>
        /// <param name="value">The value<see cref="object"/></param>
        /// <param name="targetType">The targetType<see cref="Type"/></param>
        /// <param name="parameter">The parameter<see cref="object"/></param>
        /// <param name="culture">The culture<see cref="CultureInfo"/></param>
        /// <returns>The <see cref="object"/></returns>
        public object ConvertBack(object value, Type targetType, object? parameter, CultureInfo culture)
        {
            if (value is not string stringValue || parameter is not string paramString)
            {
                return Binding.DoNothing;
            }

            var options = paramString.Split('|');
            if (options.Length == 2)
            {
                // Matching ignores case; text that matches neither option falls through to
                // bool.TryParse, so "True" still works.
                if (string.Equals(stringValue, options[0], StringComparison.OrdinalIgnoreCase)) return true;
                if (string.Equals(stringValue, options[1], StringComparison.OrdinalIgnoreCase)) return false;
            }

            if (bool.TryParse(stringValue, out bool result)) return result;

            return Binding.DoNothing;
        }
        #endregion
    }
}
