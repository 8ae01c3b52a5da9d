namespace System.Windows.Controls;

/// <summary>
///		Erweiterungen für <see cref="Frame"/>
/// </summary>
public static class FrameExtensions
{
	/// <summary>
	///		liefert den DataContext des aktuell angezeigten Inhalts
	/// </summary>
	/// <param name="frame">Frame, dessen Inhalt abgefragt wird</param>
	/// <returns>DataContext des Inhalts oder null</returns>
	public static object? GetDataContext(this Frame frame)
	{
		ArgumentNullException.ThrowIfNull(frame);
		// Null content, or content that is not a FrameworkElement, yields null.
		if (frame.Content is not FrameworkElement content)
			return null;
		return content.DataContext;
	}

	/// <summary>
	///		entfernt alle Einträge aus dem Navigationsverlauf
	/// </summary>
	/// <param name="frame">Frame, dessen Verlauf geleert wird</param>
	public static void CleanNavigation(this Frame frame)
	{
		ArgumentNullException.ThrowIfNull(frame);
		// Removes back entries one at a time. The forward stack is left as it is.
		while (frame.CanGoBack)
			frame.RemoveBackEntry();
	}
}
