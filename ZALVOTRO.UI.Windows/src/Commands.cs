using System.Windows;
using System.Windows.Input;

namespace ZALVOTRO.UI.Windows;

/// <summary>
///		enthält allgemeine Befehle
/// </summary>
public static class Commands
{
	/// <summary>
	/// Runs once, on first access to any command, so the class bindings exist before any window
	/// uses one.
	/// </summary>
	static Commands()
	{
		// The arguments are display text, then name. Options shows "Options" but is named
		// "Optionen".
		Info = new RoutedUICommand("Info", "Info", typeof(Commands));
		Options = new RoutedUICommand("Options", "Optionen", typeof(Commands));
		FileClose = new RoutedUICommand("FileClose", "FileClose", typeof(Commands));

		CommandManager.RegisterClassCommandBinding(typeof(Window), new CommandBinding(Info));
		CommandManager.RegisterClassCommandBinding(typeof(Window), new CommandBinding(Options));
		CommandManager.RegisterClassCommandBinding(typeof(Window), new CommandBinding(FileClose));
	}
	/// <summary>
	///     Information über Anwendung anzeigen
	/// </summary>
	public static RoutedUICommand Info { get; }
	/// <summary>
	///		Einstellungen aufrufen
	/// </summary>
	public static RoutedUICommand Options { get; }
	/// <summary>
	///		Datei schließen
	/// </summary>
	public static RoutedUICommand FileClose { get; }
}
