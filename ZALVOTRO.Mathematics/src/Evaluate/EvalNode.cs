/*
 * Application node: Subject is evaluated with the node's Objects as its arguments. The arguments
 * are passed unevaluated, inside an EvalParameter that evaluates each one when the subject reads
 * it. Optimize folds a node whose subject and arguments are all constant into an EvalConstant.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace ZALVOTRO.Mathematics.Evaluate;

public class EvalNode : EvalSequence
{
    public Eval Subject { get; }

    public EvalNode(Eval subject, Stack<Eval> objects)
    {
        ArgumentNullException.ThrowIfNull(objects);

        Subject = subject ?? throw new ArgumentNullException(nameof(subject));
        // Arguments are appended in push order: pushing a and then b yields Objects [a, b], since
        // the stack enumerates top first and is reversed.
        BindArguments(objects);
    }

    /// <summary>
    /// Symbol subjects print in operator notation, an infix one as (a + b) from its first two
    /// arguments; anything else prints as call syntax f(a, b).
    /// </summary>
    public override string ToString()
    {
        if (Subject is EvalSymbol symbol)
        {
            switch (symbol.Type)
            {
                case CtrlType.Infix when Objects.Count >= 2:
                    return $"({Objects[0]} {symbol.Name} {Objects[1]})";

                case CtrlType.Prefix when Objects.Count >= 1:
                    return $"{symbol.Name}{Objects[0]}";

                case CtrlType.Postfix when Objects.Count >= 1:
                    return $"{Objects[0]}{symbol.Name}";
            }
        }

        return $"{Subject}({string.Join(", ", Objects)})";
    }

    /// <summary>
    /// The incoming parameter is ignored, and an argument the subject reads twice is evaluated
    /// twice.
    /// </summary>
    public override object? Evaluate(IScope scope, EvalParameter parameter)
        => Subject.Evaluate(scope, new EvalParameter(Objects, scope));

    public override Eval BindArguments(Stack<Eval>? argumentStack)
    {
        if (argumentStack is not null)
            foreach (var child in argumentStack.Reverse())
                Objects.Add(child);
        return this;
    }

    public override bool IsConstant => Subject.IsConstant && base.IsConstant;

    public override Eval Optimize(IScope scope)
    {
        var optimizedNode = base.Optimize(scope);

        // Wir optimieren nur, wenn alle Argumente konstant sind
        foreach (var child in Objects) if (!child.IsConstant) return optimizedNode;
        if (!Subject.IsConstant) return optimizedNode;

        // Folding evaluates against Evaluator.Environment rather than the scope passed in; for
        // example, 2 + 3 under an EvalOperator subject becomes EvalConstant(5).
        return new EvalConstant(Evaluate(Evaluator.Environment, new EvalParameter(Objects, Evaluator.Environment)));
    }
}
