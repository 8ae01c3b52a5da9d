using System;
using System.Reflection;

namespace ZALVOTRO.Mathematics.Evaluate;

/// <summary>
/// Invokes a delegate; its Types come from the delegate's method signature.
/// </summary>
internal sealed class EvalDelegateInfo(Delegate delegateInstance) : EvalMethodBase(delegateInstance.Method)
{
    private readonly Delegate _delegateInstance = delegateInstance;

    public override object? Invoke(object[] parameter)
    {
        try
        {
            return _delegateInstance.DynamicInvoke(parameter);
        }
        catch (TargetInvocationException t) when (t.InnerException is not null)
        {
            // Unwraps the delegate's own exception, matching the constructor wrapper.
            throw t.InnerException;
        }
        catch (Exception ex)
        {
            throw new InvalidOperationException($"Fehler beim Aufruf des Delegaten '{_delegateInstance.Method.Name}'", ex);
        }
    }
}
