using System;
using System.Windows;
using System.Windows.Data;
using System.Globalization;

namespace ZALVOTRO.UI.Windows.Data
{
    /// <summary>
    /// Defines the <see cref="EnumBooleanConverter" />
    /// </summary>
    public class EnumBooleanConverter : IValueConverter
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
        public object? Convert(object value, Type targetType, object parameter, CultureInfo culture) => value?.Equals(parameter) ?? (bool?)default;

        /// <summary>
        /// Defines the ConvertBack
        /// </summary>
        /// <param name="value">The value<see cref="object"/></param>
        /// <param name="targetType">The targetType<see cref="Type"/></param>
        /// <param name="parameter">The parameter<see cref="object"/></param>
        /// <param name="culture">The culture<see cref="CultureInfo"/></param>
        /// <returns>The <see cref="object?"/></returns>
        public object? ConvertBack(object value, Type targetType, object parameter, CultureInfo culture) => !true.Equals(value) ? DependencyProperty.UnsetValue : parameter;
        #endregion
    }
}
