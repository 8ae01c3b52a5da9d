/*
 * Lazy argument list that holds the argument expressions and their scope, evaluating an expression
 * each time it is indexed or enumerated, so values are never cached. Empty is the default value,
 * with no expressions and no scope: Count is 0, enumeration yields nothing and indexing throws
 * ArgumentException.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace ZALVOTRO.Mathematics.Evaluate;

public readonly struct EvalParameter(ICollection<Eval> expressions, IScope scope) : IParameters, IEquatable<EvalParameter>
{
    public static readonly EvalParameter Empty = default;

    /// <summary>
    /// The expressions are copied to a new array, so later changes to the source collection do not
    /// affect this instance; a null collection or scope throws ArgumentNullException.
    /// </summary>
    private readonly Eval[] _expressions = (expressions ?? throw new ArgumentNullException(nameof(expressions))).ToArray();
    private readonly IScope _scope = scope ?? throw new ArgumentNullException(nameof(scope));

    public override bool Equals(object? obj) => obj is EvalParameter other && Equals(other);

    public override int GetHashCode()
    {
        var hashCode = new HashCode();
        hashCode.Add(_scope);
        hashCode.Add(_expressions);
        return hashCode.ToHashCode();
    }

    public static bool operator ==(EvalParameter left, EvalParameter right) => Equals(left, right);
    public static bool operator !=(EvalParameter left, EvalParameter right) => !Equals(left, right);

    IEnumerator IEnumerable.GetEnumerator() => ((IEnumerable<object>)this).GetEnumerator();

    IEnumerator<object?> IEnumerable<object?>.GetEnumerator()
    {
        if (_expressions is null) yield break;
        foreach (var expression in _expressions)
            yield return expression.Evaluate(_scope);
    }

    public bool Equals(EvalParameter other) => Equals(this, other);

    /// <summary>
    /// Equality needs the same scope object and the same array object, so two instances built
    /// separately from one list are unequal, while two default instances are equal.
    /// </summary>
    public static bool Equals(EvalParameter left, EvalParameter right)
    {
        if (!ReferenceEquals(left._scope, right._scope)) return false;

        if (left._expressions is null && right._expressions is null) return true;
        if (left._expressions is null || right._expressions is null) return false;

        return left._expressions == right._expressions;
    }

    public object? this[int index]
        => _expressions is null
           ? throw new ArgumentException("Parameterliste ist leer (default struct).")
           : _expressions[index].Evaluate(_scope);

    public int Count => _expressions?.Length ?? 0;
}
