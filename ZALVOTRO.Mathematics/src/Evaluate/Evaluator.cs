using System;
using System.Globalization;
using System.Reflection;

namespace ZALVOTRO.Mathematics.Evaluate;

/// <summary>
/// Global environment of the evaluator: the Calculator operators, "^" as power, and the functions
/// and constants of System.Math that work on double (e.g. Round, Max, Sqrt, PI).
/// </summary>
public static class Evaluator
{
    public static IScope Environment { get; } = CreateEnvironment();

    private static Scope CreateEnvironment()
    {
        var scope = new Scope();

        foreach (var operation in Enum.GetValues<Calculator.Operation>())
        {
            var type = operation is Calculator.Operation.LogicalNot or Calculator.Operation.UnaryNegation ? CtrlType.Prefix : CtrlType.Infix;
            scope[new EvalSymbol(Calculator.ToString(operation), type).Key] = new EvalOperator(operation);
        }

        // Overloads of one name are collected in one list, tried in order when called.
        foreach (var member in typeof(Math).GetMembers(BindingFlags.Public | BindingFlags.Static))
        {
            EvalMemberInfo? info = member switch
            {
                MethodInfo method when method.ReturnType == typeof(double) => new EvalMethodInfo(method),
                FieldInfo field => new EvalFieldInfo(field),
                _ => null
            };
            if (info is null) continue;

            if (!scope.TryGetValue(member.Name, out var members, recursive: false))
                scope[member.Name] = members = new EvalMembers();
            ((EvalMembers)members).Add(info);
        }
        scope["^"] = scope["Pow"];

        return scope;
    }

    /// <summary>
    /// Writes a value as the expression would: null as "null", numbers with the invariant culture.
    /// </summary>
    public static string ToString(object? value) => value switch
    {
        null => "null",
        IFormattable formattable => formattable.ToString(null, CultureInfo.InvariantCulture),
        _ => value.ToString() ?? string.Empty
    };
}
