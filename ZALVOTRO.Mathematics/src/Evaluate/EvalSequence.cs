using System.Collections.Generic;

namespace ZALVOTRO.Mathematics.Evaluate;

/// <summary>
/// Base of nodes holding an ordered list of child expressions.
/// </summary>
public abstract class EvalSequence : Eval
{
    public List<Eval> Objects { get; } = [];

    /// <summary>
    /// Constant when every child is constant; an empty sequence is constant.
    /// </summary>
    public override bool IsConstant => Objects.TrueForAll(child => child.IsConstant);

    /// <summary>
    /// Replaces each child by its optimized form and keeps this node.
    /// </summary>
    public override Eval Optimize(IScope scope)
    {
        for (var i = 0; i < Objects.Count; i++)
        {
            Objects[i] = Objects[i].Optimize(scope);
        }
        return this;
    }
}
