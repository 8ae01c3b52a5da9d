using System.Globalization;
using System.Windows;
using System.Windows.Data;
using System.Windows.Media.Imaging;

using ZALVOTRO.UntisTool.Models;

namespace ZALVOTRO.UntisTool.WPF.Converter;

/// <summary>
/// Konvertiert einen Dateipfad in ein passendes BitmapImage.
/// </summary>
internal sealed class FileNameToImageSourceConverter : IValueConverter
{
	#region Felder

	/// <summary>
	/// Both images are loaded once per process and shared by every binding; the relative URIs
	/// resolve against the application's resources.
	/// </summary>
	private static readonly BitmapImage s_dataBaseIcon = new(new Uri("/Resources/Untis/91.png", UriKind.Relative));
	private static readonly BitmapImage s_fileIcon = new(new Uri("/Resources/Untis/62.png", UriKind.Relative));

	#endregion Felder

	#region Methoden

	/// <summary>
	/// Erzeugt eine BitmapImage auf Basis der übergebenen Untis-Dateiendung.
	/// </summary>
	/// <param name="value">Wert vom Datentyp <see cref="string"/>.</param>
	/// <param name="targetType">Der Typ der WPF Datenbindung <see cref="BitmapImage"/>.</param>
	/// <param name="parameter">Wird nicht benutzt.</param>
	/// <param name="culture">Wird nicht benutzt.</param>
	/// <returns></returns>
	public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
	{
		if (value is not string fileName)
		{
			return DependencyProperty.UnsetValue;
		}

		// Anything that IsDatabasePath does not recognise, including an empty string, gets the
		// file icon.
		return !LastFileItem.IsDatabasePath(fileName)
			? s_fileIcon
			: s_dataBaseIcon;
	}

	/// <summary>
	/// Nicht implementiert, wird nicht verwendet.
	/// </summary>
	/// <param name="value">Wert vom Datentyp <see cref="BitmapImage"/>.</param>
	/// <param name="targetType">Der Datentyp <see cref="string"/>.</param>
	/// <param name="parameter">Wird nicht verwendet.</param>
	/// <param name="culture">Wird nicht verwendet.</param>
	/// <returns></returns>
	public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
	{
		// Returning UnsetValue instead of throwing means a TwoWay binding never writes back into
		// the source.
		return DependencyProperty.UnsetValue;
	}

	#endregion Methoden
}
