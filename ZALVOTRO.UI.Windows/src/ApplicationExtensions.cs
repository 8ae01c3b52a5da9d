using System.Windows;
using System.Windows.Threading;

namespace ZALVOTRO.UI.Windows;

/// <summary>
/// Marked as an error, so any use stops compilation.
/// </summary>
[Obsolete("ApplicationExtensions sind veraltet!", true)]
public static class ApplicationExtensions
{
	/// <summary>
	///     Verarbeitet alle Nachrichten, die sich derzeit in der Nachrichtenwarteschlange befinden.
	/// </summary>
	public static void DoEvents()
	{
		// Returns only after queued work above Background priority has run.
		Application.Current.Dispatcher.Invoke(DispatcherPriority.Background, new Action(() => { }));
	}
}
