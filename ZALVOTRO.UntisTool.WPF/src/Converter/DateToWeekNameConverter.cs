using System.Globalization;
using System.Windows;
using System.Windows.Data;

using ZALVOTRO.UntisTool.Formatting;

namespace ZALVOTRO.UntisTool.WPF.Converter;

/// <summary>
/// Konvertiert einen Kalenderwochen-String in ein DateOnly und umgekehrt.
/// </summary>
internal sealed class DateToWeekNameConverter : IValueConverter
{
	#region Methoden

	/// <summary>
	/// Konvertiert die Daten aus DateOnly in einen Kalenderwochen-String um.
	/// </summary>
	/// <param name="value">Wert vom Quelltyp <see cref="DateOnly"/>.</param>
	/// <param name="targetType">Der Typ der Datenbindung <see cref="string"/>.</param>
	/// <param name="parameter">Wird nicht benutzt.</param>
	/// <param name="culture"><b>Nicht null</b>, Formatierung wird anhand der Lokalisierung vorgenommen</param>
	/// <returns></returns>
	public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
	{
		switch (value)
		{
			// Checked before the single DateOnly so that lists, such as a ComboBox source, are
			// converted item by item; the result is evaluated lazily.
			case IEnumerable<DateOnly> enumerable:
				return enumerable.Select(d => DisplayFormatter.CalendarWeek(d, culture));
			case DateOnly date:
				return DisplayFormatter.CalendarWeek(date, culture);
		}

		// Null or any other type leaves the target without a value.
		return DependencyProperty.UnsetValue;
	}

	/// <summary>
	/// Konvertiert einen Kalenderwochen-String in ein DateOnly um.
	/// </summary>
	/// <param name="value">Wert vom Quelltyp <see cref="string"/>.</param>
	/// <param name="targetType">Der Typ <see cref="DateOnly"/>.</param>
	/// <param name="parameter">Wird nicht benutzt.</param>
	/// <param name="culture"><b>Nicht null</b>, Formatierung wird anhand der Lokalisierung vorgenommen</param>
	/// <returns></returns>
	public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
	{
		// A non-string value reaches the parser as null; what it returns then is decided by
		// ParseCalendarWeek.
		return DisplayFormatter.ParseCalendarWeek(value as string, culture);
	}

	#endregion Methoden
}
