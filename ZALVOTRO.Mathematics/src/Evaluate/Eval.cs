/*
 * Base of the expression tree: each node evaluates against a scope and an argument list, can be
 * wrapped with bound arguments into an EvalNode, and reports whether it is constant so Optimize
 * can fold it.
 */
using System.Collections.Generic;

namespace ZALVOTRO.Mathematics.Evaluate;

public abstract class Eval
{
    public abstract object? Evaluate(IScope scope, EvalParameter parameter);

    public object? Evaluate(IScope environment) => Evaluate(environment, EvalParameter.Empty);

    public virtual Eval BindArguments(Stack<Eval>? argumentStack) => new EvalNode(this, argumentStack!);
    public virtual Eval Optimize(IScope scope) => this;

    public virtual bool IsConstant => false;
}
