/*
 * Leaf node holding a fixed value that is returned unchanged for any scope or arguments; Null is a
 * shared instance for a null value.
 */
namespace ZALVOTRO.Mathematics.Evaluate;

public class EvalConstant : Eval
{
    public static readonly EvalConstant Null = new(value: null);

    public EvalConstant(object? value) => Value = value;
    public override string ToString() => Evaluator.ToString(Value);
    public object? Value { get; }

    public override object? Evaluate(IScope scope, EvalParameter parameter) => Value;

    public override bool IsConstant => true;

    public override Eval Optimize(IScope scope) => this;
}
