using System;
using System.Globalization;
using System.Windows.Data;

namespace ZALVOTRO.UI.Windows.Data
{
    /// <summary>
    /// Formatiert einen Wert mit dem als ConverterParameter übergebenen Formatstring,
    /// z. B. „Bagatellgrenze {0:F2}“.
    /// </summary>
    [ValueConversion(typeof(object), typeof(string))]
    public sealed class StringConverter : IValueConverter
    {
        #region Methods

        /// <summary>
        /// Formatiert <paramref name="value"/> mit dem Formatstring <paramref name="parameter"/> in der Kultur der Bindung.
        /// </summary>
        /// <param name="value">The value<see cref="object"/></param>
        /// <param name="targetType">The targetType<see cref="Type"/></param>
        /// <param name="parameter">Formatstring; ohne ihn bleibt der Wert unverändert.</param>
        /// <param name="culture">The culture<see cref="CultureInfo"/></param>
        /// <returns>The <see cref="object"/></returns>
        public object Convert(object value, Type targetType, object? parameter, CultureInfo culture)
        {
            // Without a format string the value is passed on unchanged.
            return parameter is string format ? string.Format(culture, format, value) : value;
        }

        /// <summary>
        /// Defines the ConvertBack
        /// </summary>
        /// <param name="value">The value<see cref="object"/></param>
        /// <param name="targetType">The targetType<see cref="Type"/></param>
        /// <param name="parameter">The parameter<see cref="object"/></param>
        /// <param name="culture">The culture<see cref="CultureInfo"/></param>
        /// <returns><see cref="Binding.DoNothing"/></returns>
        public object ConvertBack(object value, Type targetType, object? parameter, CultureInfo culture) => Binding.DoNothing;

        #endregion
    }
}
