using System.ComponentModel;
using System.Globalization;
using System.Windows;
using System.Windows.Data;

using ZALVOTRO.UntisTool.Modul.LBV;
using ZALVOTRO.UntisTool.Modul.LBV.Models;

namespace ZALVOTRO.UntisTool.WPF.Modul.LBV.Converter;

/// <summary>
/// Konvertiert zwischen MehrarbeitsArt und string.
/// </summary>
[ValueConversion(typeof(MehrarbeitsArt), typeof(string))]
internal sealed class MehrarbeitsArtConverter : IValueConverter
{
	#region Felder

	/// <summary>
	/// Statische Instanz des IValueConverter
	/// </summary>
	private static MehrarbeitsArtConverter? s_instance;

	#endregion Felder

	#region Eigenschaften

	/// <summary>
	/// Gibt das einzige Objekt dieser Klasse zurück
	/// </summary>
	public static MehrarbeitsArtConverter Default
	{
		get
		{
			// Created lazily on first access without locking; WPF bindings read it on the UI
			// thread, and a second instance from a race would behave identically.
			return s_instance ?? (s_instance = new MehrarbeitsArtConverter());
		}
	}

	#endregion Eigenschaften

	#region Methoden

	/// <summary>
	/// Konvertiert die Daten aus dem Quelltyp in den Zieltyp um.
	/// </summary>
	/// <param name="value">Wert vom Quelltyp <see cref="MehrarbeitsArt"/>.</param>
	/// <param name="targetType">Der Typ der Datenbindung <see cref="string"/>.</param>
	/// <param name="parameter">Wird nicht verwendet.</param>
	/// <param name="culture">Wird nicht verwendet.</param>
	/// <returns></returns>
	public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
	{
		// Only a string target is served; any other target type or a value that is not a
		// MehrarbeitsArt yields UnsetValue, so the binding falls back to its FallbackValue.
		if (targetType == typeof(string) && value is MehrarbeitsArt typedValue)
		{
			return typedValue.ToDisplayString();
		}
		else
		{
			return DependencyProperty.UnsetValue;
		}
	}

	/// <summary>
	/// Nicht implementiert, wird nicht verwendet.
	/// </summary>
	/// <param name="value">Wert vom Zieltyp <see cref="string"/>.</param>
	/// <param name="targetType">Der Typ <see cref="MehrarbeitsArt"/>.</param>
	/// <param name="parameter">Wird nicht verwendet.</param>
	/// <param name="culture">Wird nicht verwendet.</param>
	/// <returns></returns>
	/// <exception cref="NotImplementedException"></exception>
	public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
	{
		// Throws if a binding is TwoWay, so the converter is only usable in OneWay bindings.
		throw new NotImplementedException();
	}

	#endregion Methoden
}

/// <summary>
/// Supplies the display texts for MehrarbeitsArt when the enum is formatted through a TypeConverter
/// rather than through this value converter.
/// </summary>
internal sealed class MehrarbeitsArtTypeConverter : TypeConverter
{
	#region Methoden

	public override object? ConvertTo(ITypeDescriptorContext? context, CultureInfo? culture, object? value, Type destinationType)
	{
		if (destinationType == typeof(string) && value is MehrarbeitsArt typedValue)
		{
			// neutral maps to an empty text, while values outside the listed members, such as an
			// undefined numeric cast, show "-unbekannt-".
			return typedValue switch
			{
				MehrarbeitsArt.neutral => string.Empty,
				MehrarbeitsArt.TeilzeitPositiv => "Teilzeit Positiv",
				MehrarbeitsArt.TeilzeitNegativ => "Teilzeit Negativ",
				MehrarbeitsArt.Verrechnet => "Teilzeit Verrechnet",
				MehrarbeitsArt.VollzeitPositiv => "Vollzeit Positiv",
				MehrarbeitsArt.VollzeitNegativ => "Vollzeit Negativ",
				_ => "-unbekannt-",
			};
		}
		else
		{
			// Other target types keep the default TypeConverter behaviour.
			return base.ConvertTo(context, culture, value, destinationType);
		}
	}

	#endregion Methoden
}
