using System;
using System.Windows.Data;
using System.Globalization;

namespace ZALVOTRO.UI.Windows.Data
{
    /// <summary>
    /// Defines the <see cref="CharToBoolConverter" />
    /// </summary>
    public class CharToBoolConverter : IValueConverter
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
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            if (value is char charValue && parameter is string paramString)
            {
                // Sonderfall: Tab
                char target = paramString == "\\t" ? '\t' : paramString[0];
                return charValue == target;
            }
            return false;
        }

        /// <summary>
        /// Defines the ConvertBack
        /// </summary>
        /// <param name="value">The value<see cref="object"/></param>
        /// <param name="targetType">The targetType<see cref="Type"/></param>
        /// <param name="parameter">The parameter<see cref="object"/></param>
        /// <param name="culture">The culture<see cref="CultureInfo"/></param>
        /// <returns>The <see cref="object"/></returns>
        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // False is not converted back, because unchecking one option does not say which
            // character applies instead.
            if (value is bool boolValue && boolValue && parameter is string paramString)
            {
                return paramString == "\\t" ? '\t' : paramString[0];
            }
            return Binding.DoNothing;
        }
        #endregion
    }
}
