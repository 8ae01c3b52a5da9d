using System.Windows.Threading;

namespace ZALVOTRO.UI.Windows.Services;

/// <summary>
///		Zum dispatchen für Fremdcode zur Initialisierung UI-setzender-Objekte
/// </summary>
public class DispatcherService : UI.Contracts.IDispatcherService
{
	/// <summary>
	///     tested den Zugriff und führt eine Func so aus, daß Func im Kontext des DispatcherObject ausgeführt wird
	/// </summary>
	/// <typeparam name="TResult">Rückgabetup der func</typeparam>
	/// <param name="source">Aufrufer, dessen Dispatcher verwendet wird!</param>
	/// <param name="func">Func, welche die Methode darstellt</param>
	/// <returns>Ergebnis von func</returns>
	public TResult Dispatch<TResult>(object source, Func<TResult> func)
	{
		// Takes object so callers need no WPF types. Anything other than a DispatcherObject throws
		// ArgumentException.
		ArgumentNullException.ThrowIfNull(source);
		if (source is not DispatcherObject dispatcherObject)
			throw new ArgumentException("source ist kein DispatcherObject!");
		return Dispatch(dispatcherObject, func);
	}
	/// <summary>
	///     tested den Zugriff und führt eine Func so aus, daß Func im Kontext des DispatcherObject ausgeführt wird
	/// </summary>
	/// <typeparam name="TResult">Rückgabetup der func</typeparam>
	/// <param name="source">Aufrufer</param>
	/// <param name="func">Func, welche die Methode darstellt</param>
	/// <returns>Ergebnis von func</returns>
	public static TResult Dispatch<TResult>(DispatcherObject source, Func<TResult> func)
	{
		if (ReferenceEquals(source, null))
			throw new ArgumentNullException(nameof(source));
		if (ReferenceEquals(func, null))
			throw new ArgumentNullException(nameof(func));
		// Runs inline on the owning thread. Otherwise it blocks in Invoke until the dispatcher has
		// run func, and exceptions from func reach the caller.
		if (source.Dispatcher.CheckAccess())
			return func();
		return source.Dispatcher.Invoke(func);
	}
}
