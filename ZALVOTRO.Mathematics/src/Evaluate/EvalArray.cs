/*
 * Array literal node that evaluates each element in order into a new List<object?>. Optimize
 * replaces elements with their optimized forms in place and, when the array is constant, turns it
 * into an EvalConstant holding the list.
 */
using System.Collections.Generic;
using System.Linq;

namespace ZALVOTRO.Mathematics.Evaluate;

public class EvalArray : EvalSequence
{
    public override string ToString() => $"[{string.Join(";", Objects)}]";

    public override object Evaluate(IScope scope, EvalParameter parameter)
    {
        var evaluations = new List<object?>(Objects.Count);
        foreach (var child in Objects)
        {
            evaluations.Add(child.Evaluate(scope, parameter));
        }
        return evaluations;
    }

    public override Eval Optimize(IScope scope)
    {
        for (int i = 0; i < Objects.Count; i++)
        {
            Objects[i] = Objects[i].Optimize(scope);
        }

        // Evaluated with a null scope and no arguments, which works for constant children such as
        // EvalConstant that ignore the scope.
        return IsConstant ? new EvalConstant(Evaluate(null!)) : this;
    }
}
