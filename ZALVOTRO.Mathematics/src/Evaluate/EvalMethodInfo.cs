/*
 * Wraps a method for calls from expressions. Its constructor rebuilds Types with the declaring
 * type as the receiver slot of instance methods, and Invoke splits the receiver off the front of
 * the array.
 */
using System;
using System.Reflection;
using System.Runtime.CompilerServices;

namespace ZALVOTRO.Mathematics.Evaluate;

internal sealed class EvalMethodInfo : EvalMethodBase
{
    public EvalMethodInfo(MethodInfo methodInfo) : base(methodInfo)
    {
        var parameters = MethodBase.GetParameters();

        if (MethodBase.IsStatic)
        {
            Types = new Type[parameters.Length];
            for (var i = 0; i < parameters.Length; i++) Types[i] = parameters[i].ParameterType;
        }
        else
        {
            Types = new Type[parameters.Length + 1];
            Types[0] = MethodBase.DeclaringType ?? throw new InvalidOperationException("MethodBase.DeclaringType is NULL!");
            for (var i = 0; i < parameters.Length; i++) Types[i + 1] = parameters[i].ParameterType;
        }
    }

    /// <summary>
    /// For example, ["abc", 1] for Substring calls "abc".Substring(1), giving "bc"; exceptions from
    /// the method arrive wrapped in TargetInvocationException.
    /// </summary>
    public override object? Invoke(object?[] parameter) => MethodBase.IsStatic
        ? MethodBase.Invoke(null, parameter)
        : MethodBase.Invoke(parameter[0], RuntimeHelpers.GetSubArray(parameter, 1..));
}
