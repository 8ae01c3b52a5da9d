/*
 * Base for reflection-backed callables: Types holds the expected argument types, and Match
 * decides, converting where possible, whether an argument array fits them before Invoke runs.
 */
using System;
using System.Reflection;

namespace ZALVOTRO.Mathematics.Evaluate;

internal abstract class EvalMemberInfo
{
    protected Type[] Types { get; init; } = [];

    public abstract object? Invoke(object?[] parameter);

    public bool Match(object?[] parameter)
    {
        if (parameter.Length != Types.Length) return false;

        // Conversions go into a copy and are written back only when every argument fits, so a
        // failed match leaves the caller's array unchanged and a successful one leaves converted
        // values in it for Invoke.
        var converted = (object?[])parameter.Clone();

        for (var i = 0; i < Types.Length; i++)
        {
            var expectedType = Types[i];
            var rawValue = parameter[i];

            var actualType = Nullable.GetUnderlyingType(expectedType) ?? expectedType;

            if (rawValue is null)
            {
                // Null passes for reference types and Nullable<T>, but not for a plain value type
                // such as int.
                if (expectedType.IsValueType && expectedType == actualType)
                    return false;

                continue;
            }

            var providedType = rawValue.GetType();
            if (!actualType.IsAssignableFrom(providedType))
            {
                try
                {
                    // For example, an int 3 for a double parameter becomes 3.0, while "abc" for an
                    // int makes ChangeType throw and the match fail.
                    converted[i] = Convert.ChangeType(rawValue, actualType);
                    continue;
                }
                catch (Exception)
                {
                    return false;
                }
            }
        }
        converted.CopyTo(parameter, 0);
        return true;
    }
}
