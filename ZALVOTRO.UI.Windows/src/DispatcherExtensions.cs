using System.Windows.Threading;

namespace ZALVOTRO.UI.Windows;

/// <summary>
///		zum auf Dispatching von Aufrufen
/// </summary>
[Obsolete("IDispatcherService nutzen!")]
public static class DispatcherExtensions
{
    /// <summary>
    ///     tested den Zugriff und führt func so aus, daß Func im Kontext des DispatcherObject aufgerufen wird
    /// </summary>
    /// <typeparam name="TResult">Rückgabetup der func</typeparam>
    /// <param name="source">Aufrufer</param>
    /// <param name="func">Func, welche die Methode darstellt</param>
    /// <returns>Ergebnis von func</returns>
    public static TResult Dispatch<TResult>(this DispatcherObject source, Func<TResult> func)
	{
		// Null checks run before any dispatching, so a bad argument throws on the calling thread.
		if (ReferenceEquals(source, null))
			throw new ArgumentNullException(nameof(source));
		if (ReferenceEquals(func, null))
			throw new ArgumentNullException(nameof(func));
		// On the owning thread func runs inline. From any other thread, Invoke blocks until the
		// dispatcher has run it, and an exception from func reaches this caller.
		if (!source.Dispatcher.CheckAccess())
			return source.Dispatcher.Invoke(func);
		return func();
	}
	///<inheritdoc cref="Dispatch{TResult}(DispatcherObject,Func{TResult})"/>
	/// <typeparam name="T">Typparameter des Parameters 'source'</typeparam>
	/// <param name="source">Aufrufer</param>
	/// <param name="func">Func, welche die Methode darstellt</param>
	public static TResult Dispatch<T, TResult>(this T source, Func<T, TResult> func) where T : DispatcherObject
	{
		// Passing source through as the first argument lets func use it without capturing it in a
		// closure.
		if (ReferenceEquals(source, null))
			throw new ArgumentNullException(nameof(source));
		if (ReferenceEquals(func, null))
			throw new ArgumentNullException(nameof(func));
		// This Invoke overload takes the arguments as an object array and returns object, so the
		// result is cast back. A null result for a value-type TResult fails at that cast.
		if (!source.Dispatcher.CheckAccess())
			return (TResult) source.Dispatcher.Invoke(func, [source]);
		return func(source);
	}
	/// <inheritdoc cref="Dispatch{TResult}(DispatcherObject,Func{TResult})"/>
	/// <typeparam name="TSource">Typparameter des Parameters 'source'</typeparam>
	/// <typeparam name="T">Typparameter des Parameters 'param1'</typeparam>
	/// <param name="source">Aufrufer</param>
	/// <param name="func">Func, welche die Methode darstellt</param>
	/// <param name="param1">erster Parameter</param>
	public static TResult Dispatch<TSource, T, TResult>(this TSource source, Func<TSource, T, TResult> func, T param1) where TSource : DispatcherObject
	{
		// Same pattern as the one-argument form, with param1 appended. The order of the array
		// follows func's parameter order.
		if (ReferenceEquals(source, null))
			throw new ArgumentNullException(nameof(source));
		if (ReferenceEquals(func, null))
			throw new ArgumentNullException(nameof(func));
		if (!source.Dispatcher.CheckAccess())
			return (TResult)source.Dispatcher.Invoke(func, [source, param1]);
		return func(source, param1);
	}
	/// <inheritdoc cref="Dispatch{TResult}(DispatcherObject,Func{TResult})"/>
	/// <typeparam name="TSource">Typparameter des Parameters 'source'</typeparam>
	/// <typeparam name="T1">Typparameter des Parameters 'param1'</typeparam>
	/// <typeparam name="T2">Typparameter des Parameters 'param2'</typeparam>
	/// <param name="source">Aufrufer</param>
	/// <param name="func">Func, welche die Methode darstellt</param>
	/// <param name="param1">erster Parameter</param>
	/// <param name="param2">zweiter Parameter</param>
	public static TResult Dispatch<TSource, T1, T2, TResult>(this TSource source, Func<TSource, T1, T2, TResult> func, T1 param1, T2 param2) where TSource : DispatcherObject
	{
		// Value-type arguments are boxed into the array only for the cross-thread call. The inline
		// path passes them directly.
		if (ReferenceEquals(source, null))
			throw new ArgumentNullException(nameof(source));
		if (ReferenceEquals(func, null))
			throw new ArgumentNullException(nameof(func));
		if (!source.Dispatcher.CheckAccess())
			return (TResult) source.Dispatcher.Invoke(func, [source, param1, param2]);
		return func(source, param1, param2);
	}
	/// <inheritdoc cref="Dispatch{TResult}(DispatcherObject,Func{TResult})"/>
	/// <typeparam name="TSource">Typparameter des Parameters 'source'</typeparam>
	/// <typeparam name="T1">Typparameter des Parameters 'param1'</typeparam>
	/// <typeparam name="T2">Typparameter des Parameters 'param2'</typeparam>
	/// <typeparam name="T3">Typparameter des Parameters 'param3'</typeparam>
	/// <param name="source">Aufrufer</param>
	/// <param name="func">Func, welche die Methode darstellt</param>
	/// <param name="param1">erster Parameter</param>
	/// <param name="param2">zweiter Parameter</param>
	/// <param name="param3">dritter Parameter</param>
	public static TResult Dispatch<TSource, T1, T2, T3, TResult>(this TSource source, Func<TSource, T1, T2, T3, TResult> func, T1 param1, T2 param2, T3 param3) where TSource : DispatcherObject
	{
		if (ReferenceEquals(source, null))
			throw new ArgumentNullException(nameof(source));
		if (ReferenceEquals(func, null))
			throw new ArgumentNullException(nameof(func));
		if (!source.Dispatcher.CheckAccess())
			return (TResult) source.Dispatcher.Invoke(func, [source, param1, param2, param3]);
		return func(source, param1, param2, param3);
	}

	/// <inheritdoc cref="Dispatch{TResult}(DispatcherObject,Func{TResult})"/>
	public static void Dispatch(this DispatcherObject source, Action func)
	{
		// The void overloads follow the same rule: inline on the owning thread, otherwise a
		// blocking Invoke.
		ArgumentNullException.ThrowIfNull(source, nameof(source));
		ArgumentNullException.ThrowIfNull(func, nameof(func));
		// Because the call blocks, calling from a thread that the UI thread is itself waiting on
		// never returns.
		if (!source.Dispatcher.CheckAccess())
			source.Dispatcher.Invoke(func);
		else
			func();
	}
	/// <inheritdoc cref="Dispatch{TResult}(DispatcherObject,Func{TResult})"/>
	/// <typeparam name="TSource">Typparameter des Parameters 'source'</typeparam>
	public static void Dispatch<TSource>(this TSource source, Action<TSource> func) where TSource : DispatcherObject
	{
		ArgumentNullException.ThrowIfNull(source, nameof(source));
		ArgumentNullException.ThrowIfNull(func, nameof(func));
		// The arguments go to Invoke as params, in the order of func's parameters.
		if (!source.Dispatcher.CheckAccess())
			source.Dispatcher.Invoke(func, source);
		else
			func(source);
	}
	/// <inheritdoc cref="Dispatch{TResult}(DispatcherObject,Func{TResult})"/>
	/// <typeparam name="TSource">Typparameter des Parameters 'source'</typeparam>
	/// <typeparam name="T1">Typparameter des Parameters 'param1'</typeparam>
	/// <param name="source">Aufrufer</param>
	/// <param name="func">Action, welche die Methode darstellt</param>
	/// <param name="param1">erster Parameter</param>
	public static void Dispatch<TSource, T1>(this TSource source, Action<TSource, T1> func, T1 param1) where TSource : DispatcherObject
	{
		ArgumentNullException.ThrowIfNull(source, nameof(source));
		ArgumentNullException.ThrowIfNull(func, nameof(func));
		if (!source.Dispatcher.CheckAccess())
			source.Dispatcher.Invoke(func, source, param1);
		else
			func(source, param1);
	}
	/// <inheritdoc cref="Dispatch{TResult}(DispatcherObject,Func{TResult})"/>
	/// <typeparam name="TSource">Typparameter des Parameters 'source'</typeparam>
	/// <typeparam name="T1">Typparameter des Parameters 'param1'</typeparam>
	/// <typeparam name="T2">Typparameter des Parameters 'param2'</typeparam>
	/// <param name="source">Aufrufer</param>
	/// <param name="func">Action, welche die Methode darstellt</param>
	/// <param name="param1">erster Parameter</param>
	/// <param name="param2">zweiter Parameter</param>
	public static void Dispatch<TSource, T1, T2>(this TSource source, Action<TSource, T1, T2> func, T1 param1, T2 param2) where TSource : DispatcherObject
	{
		ArgumentNullException.ThrowIfNull(source, nameof(source));
		ArgumentNullException.ThrowIfNull(func, nameof(func));
		if (!source.Dispatcher.CheckAccess())
			source.Dispatcher.Invoke(func, source, param1, param2);
		else
			func(source, param1, param2);
	}
	/// <inheritdoc cref="Dispatch{TResult}(DispatcherObject,Func{TResult})"/>
	/// <typeparam name="TSource">Typparameter des Parameters 'source'</typeparam>
	/// <typeparam name="T1">Typparameter des Parameters 'param1'</typeparam>
	/// <typeparam name="T2">Typparameter des Parameters 'param2'</typeparam>
	/// <typeparam name="T3">Typparameter des Parameters 'param3'</typeparam>
	/// <param name="source">Aufrufer</param>
	/// <param name="func">Action, welche die Methode darstellt</param>
	/// <param name="param1">erster Parameter</param>
	/// <param name="param2">zweiter Parameter</param>
	/// <param name="param3">dritter Parameter</param>
	public static void Dispatch<TSource, T1, T2, T3>(this TSource source, Action<TSource, T1, T2, T3> func, T1 param1, T2 param2, T3 param3) where TSource : DispatcherObject
	{
		ArgumentNullException.ThrowIfNull(source, nameof(source));
		ArgumentNullException.ThrowIfNull(func, nameof(func));
		if (!source.Dispatcher.CheckAccess())
			source.Dispatcher.Invoke(func, source, param1, param2, param3);
		else
			func(source, param1, param2, param3);
	}
}
