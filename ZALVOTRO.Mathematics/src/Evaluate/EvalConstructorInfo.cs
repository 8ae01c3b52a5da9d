/*
 * Reflection-backed callable that creates an instance through a constructor; EvalMethodBase gives
 * constructors no receiver slot, so the arguments map straight to the parameters.
 */
using System;
using System.Reflection;

namespace ZALVOTRO.Mathematics.Evaluate;

internal sealed class EvalConstructorInfo : EvalMethodBase
{
    private readonly ConstructorInfo _constructorInfo;

    public EvalConstructorInfo(ConstructorInfo constructorInfo) : base(constructorInfo)
    {
        _constructorInfo = constructorInfo ?? throw new ArgumentNullException(nameof(constructorInfo));
    }

    public override object? Invoke(object[] parameter)
    {
        try
        {
            // An Konstruktoren auf Objektebene können wir direkt das Ergebnis (Instanz) zurückgeben
            return _constructorInfo.Invoke(parameter);
        }
        catch (TargetInvocationException t) when (t.InnerException is not null)
        {
            // An exception thrown by the constructor itself is rethrown unwrapped; other failures,
            // such as mismatched arguments, become InvalidOperationException naming the declaring
            // type.
            throw t.InnerException;
        }
        catch (Exception ex)
        {
            throw new InvalidOperationException($"Fehler beim Aufruf des Konstruktors für Typ {MethodBase.DeclaringType?.Name}", ex);
        }
    }
}
