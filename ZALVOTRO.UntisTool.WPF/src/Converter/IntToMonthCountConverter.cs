using System.Globalization;
using System.Windows;
using System.Windows.Data;

using ZALVOTRO.UntisTool.Formatting;

namespace ZALVOTRO.UntisTool.WPF.Converter;

/// <summary>
/// Konvertiert einen Month-String in ein int und umgekehrt.
/// </summary>
[ValueConversion(typeof(int), typeof(string))]
internal sealed class IntToMonthCountConverter : IValueConverter
{
	#region Methoden

	/// <summary>
	/// Konvertiert die Daten aus einem int in einen Month-String um.
	/// </summary>
	/// <param name="value">Wert vom Quelltyp <see cref="int"/>.</param>
	/// <param name="targetType">Der Typ der Datenbindung <see cref="string"/>.</param>
	/// <param name="parameter">Wird nicht benutzt.</param>
	/// <param name="culture"><b>Nicht null</b>, Formatierung wird anhand der Lokalisierung vorgenommen</param>
	/// <returns></returns>
	public object? Convert(object value, Type targetType, object parameter, CultureInfo culture)
	{
		// A null source passes through as null, so the target is cleared rather than falling back
		// as it does with UnsetValue.
		if (value == null)
		{
			return null;
		}

		if (value is int i)
		{
			return DisplayFormatter.MonthCount(i, culture);
		}

		if (value is IEnumerable<int> enumerable)
		{
			// Lists are converted lazily item by item, for example as ComboBox entries.
			return enumerable.Select(x => DisplayFormatter.MonthCount(x, culture));
		}

		return DependencyProperty.UnsetValue;
	}

	/// <summary>
	/// Konvertiert einen Month-String in ein int um.
	/// </summary>
	/// <param name="value">Wert vom Quelltyp <see cref="string"/>.</param>
	/// <param name="targetType">Der Typ <see cref="int"/>.</param>
	/// <param name="parameter">Wird nicht benutzt.</param>
	/// <param name="culture"><b>Nicht null</b>, Formatierung wird anhand der Lokalisierung vorgenommen</param>
	/// <returns></returns>
	public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
	{
		// A non-string value reaches the parser as null; its result then depends on
		// ParseMonthCount.
		return DisplayFormatter.ParseMonthCount(value as string, culture);
	}

	#endregion Methoden
}
