using System;
using System.Linq;
using System.Reflection;

namespace ZALVOTRO.Mathematics.Evaluate;

/// <summary>
/// Invokes a delegate; its Types come from the delegate's method signature.
/// </summary>
internal sealed class EvalDelegateInfo : EvalMethodBase
{
    private readonly Delegate _delegateInstance;

    public EvalDelegateInfo(Delegate delegateInstance) : base(delegateInstance.Method)
    {
        _delegateInstance = delegateInstance;
        // The delegate carries its own target, so no receiver is taken from the arguments, also
        // for a lambda whose method is an instance method of a generated class.
        Types = delegateInstance.Method.GetParameters().Select(p => p.ParameterType).ToArray();
    }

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
