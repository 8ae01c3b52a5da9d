/*
 * Builds the expected argument types from the parameters, putting the reflected type first for
 * instance methods so that the receiver travels as argument zero; constructors get no receiver
 * slot.
 */
using System;
using System.Linq;
using System.Reflection;

namespace ZALVOTRO.Mathematics.Evaluate;

internal abstract class EvalMethodBase : EvalMemberInfo
{
    public readonly MethodBase MethodBase;

    public EvalMethodBase(MethodBase methodBase)
    {
        MethodBase = methodBase ?? throw new ArgumentNullException(nameof(methodBase));

        var baseTypes = methodBase.GetParameters().Select(p => p.ParameterType).ToArray();

        if (!methodBase.IsStatic && methodBase is MethodInfo)
        {
            if (methodBase.ReflectedType == null)
                throw new InvalidOperationException("ReflectedType darf nicht null sein.");

            // For example, string's instance Substring(int) gives [String, Int32].
            var fullTypes = new Type[1 + baseTypes.Length];
            fullTypes[0] = methodBase.ReflectedType;
            System.Array.Copy(baseTypes, 0, fullTypes, 1, baseTypes.Length);
            Types = fullTypes;
        }
        else
        {
            Types = baseTypes;
        }
    }
}
