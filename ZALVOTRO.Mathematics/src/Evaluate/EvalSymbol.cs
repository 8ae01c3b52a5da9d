using System.Linq;

namespace ZALVOTRO.Mathematics.Evaluate;

/// <summary>
/// A name or operator sign, looked up in the scope each time it is evaluated.
/// </summary>
public class EvalSymbol(string name, CtrlType type = CtrlType.None) : Eval
{
    public string Name { get; } = name;

    public CtrlType Type { get; } = type;

    /// <summary>
    /// Prefix operators stand in the scope under their sign followed by "x" (e.g. "-x"), since the
    /// bare sign "-" is the subtraction.
    /// </summary>
    public string Key => Type == CtrlType.Prefix ? Name + "x" : Name;

    public override string ToString() => Name;

    /// <summary>
    /// An Eval in the scope is applied to the arguments, a function is called with their values,
    /// any other value is returned as it is.
    /// </summary>
    public override object? Evaluate(IScope scope, EvalParameter parameter)
    {
        if (!scope.TryGetValue(Key, out var value))
            throw new EvalException($"Unbekanntes Symbol '{Name}'.");

        return value switch
        {
            Eval eval => eval.Evaluate(scope, parameter),
            EvalMembers members => members.Invoke(parameter.ToArray()),
            _ => value
        };
    }
}
