using System;
using System.Windows;
using System.Windows.Data;
using System.Windows.Media;
using SysColor = System.Drawing.Color;
using WpfColor = System.Windows.Media.Color;

namespace ZALVOTRO.UI.Windows.Data
{
    /// <summary>
    /// Defines the <see cref="ColorToSolidColorBrushConverter" />
    /// </summary>
    public class ColorToSolidColorBrushConverter : IValueConverter
    {
        #region Methods

        /// <summary>
        /// Defines the Convert
        /// </summary>
        /// <param name="value">The value<see cref="object"/></param>
        /// <param name="targetType">The targetType<see cref="Type"/></param>
        /// <param name="parameter">The parameter<see cref="object"/></param>
        /// <param name="culture">The culture<see cref="System.Globalization.CultureInfo"/></param>
        /// <returns>The <see cref="object"/></returns>
        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            SysColor sysColor;

            if (value is SysColor c)
            {
                sysColor = c;
            }
            else
            {
                // Only System.Drawing.Color is accepted; a WPF Color gives UnsetValue as well.
                return DependencyProperty.UnsetValue;
            }

            // Windows Color erstellen (ohne Transparenz)
            WpfColor wpfColor = WpfColor.FromArgb(255, sysColor.R, sysColor.G, sysColor.B);

            return new SolidColorBrush(wpfColor);
        }

        /// <summary>
        /// Defines the ConvertBack
        /// </summary>
        /// <param name="value">The value<see cref="object"/></param>
        /// <param name="targetType">The targetType<see cref="Type"/></param>
        /// <param name="parameter">The parameter<see cref="object"/></param>
        /// <param name="culture">The culture<see cref="System.Globalization.CultureInfo"/></param>
        /// <returns>The <see cref="object"/></returns>
        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            if (value is not SolidColorBrush scb)
            {
                return DependencyProperty.UnsetValue;
            }

            return SysColor.FromArgb(scb.Color.A, scb.Color.R, scb.Color.G, scb.Color.B);
        }
        #endregion
    }
}
