/*
 * Typed base for activation handlers that casts the untyped interface arguments to T before
 * calling the subclass overrides.
 */
using ZALVOTRO.UI.Contracts.Activation;

namespace ZALVOTRO.UI.Services.Activation;
public abstract class ActivationHandler<T> : IActivationHandler where T : class {
    /// <summary>
    /// Returns false for arguments that are not of type T, so CanHandleInternal only ever receives
    /// a T.
    /// </summary>
    public bool CanHandle(object args) => args is T && CanHandleInternal((args as T)!);

    /// <summary>
    /// Relies on CanHandle having accepted args first; for any other type the cast passes null as
    /// T.
    /// </summary>
    public async Task HandleAsync(object args) {
        await HandleInternalAsync((args as T)!).ConfigureAwait(true);
    }

    protected abstract Task HandleInternalAsync(T args);

    protected virtual bool CanHandleInternal(T args)
        => true;
}
