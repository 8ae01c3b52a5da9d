/*
 * Contract for running a function through a dispatcher and returning the function's result.
 */
using System.Runtime.CompilerServices;

namespace ZALVOTRO.UI.Contracts;

public interface IDispatcherService {
    TResult Dispatch<TResult>(object source, Func<TResult> func);
}
