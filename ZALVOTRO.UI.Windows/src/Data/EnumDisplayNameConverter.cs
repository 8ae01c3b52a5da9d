using System;
using System.Globalization;
using System.Windows;
using System.Windows.Data;
using ZALVOTRO.Core;

namespace ZALVOTRO.UI.Windows.Data
{
    /// <summary>
    /// Ein Binding-Wertumrechner, der Enum-Werte zur Anzeige in ihren lesbaren,
    /// lokalisierten Anzeigenamen umwandelt.
    /// </summary>
    /// <remarks>
    /// Grundlage ist das <see cref="DisplayAttribute"/> des jeweiligen Enum-Mitglieds
    /// (Extension-<see cref="EnumExtensions.GetDisplayName(Enum)"/>). Fehlt ein solches
    /// Attribut, wird automatisch auf <see cref="Enum.ToString()"/> ausgewichen.
    /// </remarks>
    public class EnumDisplayNameConverter : IValueConverter
    {
        /// <summary>
        /// Wandelt einen Enum-Wert in seinen lesbaren Anzeigenamen um.
        /// </summary>
        /// <param name="value">Enum-Wert oder <see langword="null"/>.</param>
        /// <param name="targetType">Zieltyp, wird nicht verwendet.</param>
        /// <param name="parameter">Wird nicht verwendet.</param>
        /// <param name="culture">Kultur, wird nicht verwendet.</param>
        /// <returns>
        /// Der lesbare Anzeigename des Enum-Wertes, ein leerer String bei <see langword="null"/>.
        /// </returns>
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // Null or a value that is not an enum gives an empty string.
            if (value is not Enum enumValue)
            {
                return string.Empty;
            }

            // Falls back to the member name when GetDisplayName returns null.
            return enumValue.GetDisplayName() ?? enumValue.ToString();
        }

        /// <summary>
        /// ConvertBack wird in der Bindung nicht unterstützt.
        /// </summary>
        /// <param name="value">Wird nicht verwendet.</param>
        /// <param name="targetType">Wird nicht verwendet.</param>
        /// <param name="parameter">Wird nicht verwendet.</param>
        /// <param name="culture">Wird nicht verwendet.</param>
        /// <returns><see cref="Binding.DoNothing"/>.</returns>
        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture) => Binding.DoNothing;
    }
}
