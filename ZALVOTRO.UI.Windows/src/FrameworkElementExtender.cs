using System.Windows;

namespace ZALVOTRO.UI.Windows;

/// <summary>
///		Erweiterungen für <see cref="FrameworkElement"/>
/// </summary>
public static class FrameworkElementExtender
{
	/// <summary>
	///		erzeugt einen neuen Style, der auf dem Basisstyle bzw. dem Standardstyle von <typeparamref name="T"/> aufbaut
	/// </summary>
	/// <typeparam name="T">Typ, dessen Standardstyle verwendet wird</typeparam>
	/// <param name="frameworkElement">Element, in dessen Ressourcen gesucht wird</param>
	/// <param name="baseStyle">Basisstyle oder null</param>
	/// <returns>abgeleiteter Style</returns>
	public static Style DeriveStyle<T>(this FrameworkElement frameworkElement, Style? baseStyle)
	{
		if (frameworkElement == null)
			throw new ArgumentNullException(nameof(frameworkElement));
		// When a base style is given, T is ignored and the target type comes from baseStyle.
		if (baseStyle != null)
			return new Style(baseStyle.TargetType, baseStyle);
		// FindResource throws when no resource is keyed by T's type. The cast fails if that
		// resource is not a Style.
		return new Style(typeof(T), (Style) frameworkElement.FindResource(typeof(T)));
	}
}
