/*
 * Applies a Calculator operation to its arguments: LogicalNot and UnaryNegation need exactly one,
 * and every other operation needs at least two, folded from the left.
 */
using System;

namespace ZALVOTRO.Mathematics.Evaluate;

public class EvalOperator : Eval
{
    private readonly Calculator.Operation _operator;

    public EvalOperator(Calculator.Operation operation) => _operator = operation;

    public override string ToString() => Calculator.ToString(_operator);

    public override object? Evaluate(IScope scope, EvalParameter parameter)
    {
        void ThrowArgumentException(int expected)
        {
            throw new ArgumentException($"Operation '{ToString()}' erfordert {expected} Argumente, aber {parameter.Count} wurden übergeben.");
        }

        switch (_operator)
        {
            case Calculator.Operation.LogicalNot:
            case Calculator.Operation.UnaryNegation:
                if (parameter.Count != 1) ThrowArgumentException(expected: 1);
                return Calculator.Calculate(_operator, parameter[0]!);
        }

        if (parameter.Count < 2) ThrowArgumentException(expected: 2);

        var result = parameter[0]!;
        for (var i = 1; i < parameter.Count; i++)
        {
            // For example, Subtraction over 10, 3 and 2 computes (10 - 3) - 2 = 5; each argument
            // is evaluated when it is indexed here.
            result = Calculator.Calculate(_operator, result, parameter[i]!);
        }
        return result;
    }

    /// <summary>
    /// Always constant, so an EvalNode with this subject folds once its arguments are constant.
    /// </summary>
    public override bool IsConstant => true;
}
