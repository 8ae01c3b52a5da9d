using System;
using System.Collections;
using System.Windows;
using System.Windows.Data;
using System.Globalization;

namespace ZALVOTRO.UI.Windows.Data
{
    /// <summary>
    /// Defines the <see cref="CollectionVisibilityConverter" />
    /// </summary>
    [ValueConversion(typeof(IEnumerable), typeof(bool))]
    public class CollectionVisibilityConverter : IValueConverter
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
            // ICollection gives its Count directly, so the collection is not enumerated.
            if (value is ICollection collection)
            {
                return collection.Count > 0 ? Visibility.Visible : Visibility.Collapsed;
            }

            // Fallback-Lösung für allgemeine IEnumerables
            if (value is IEnumerable enumerable)
            {
                // Only one item is read, which is enough to tell empty from non-empty. The
                // enumerator is never disposed.
                var enumerator = enumerable.GetEnumerator();
                return enumerator.MoveNext() ? Visibility.Visible : Visibility.Collapsed;
            }

            // UnsetValue, not Collapsed, so null or a non-collection value lets the binding use
            // its fallback value.
            return DependencyProperty.UnsetValue;
        }

        /// <summary>
        /// Defines the ConvertBack
        /// </summary>
        /// <param name="value">The value<see cref="object"/></param>
        /// <param name="targetType">The targetType<see cref="Type"/></param>
        /// <param name="parameter">The parameter<see cref="object"/></param>
        /// <param name="culture">The culture<see cref="CultureInfo"/></param>
        /// <returns>The <see cref="object"/></returns>
        /// <exception cref="System.NotSupportedException"></exception>
        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new System.NotSupportedException();
        }
        #endregion
    }
}
