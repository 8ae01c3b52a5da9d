namespace ZALVOTRO.Mathematics.Evaluate;

/// <summary>
/// How a symbol stands to its arguments in the written expression.
/// </summary>
public enum CtrlType
{
    /// <summary>Name of a value or function, e.g. x or Max(1, 2).</summary>
    None,
    /// <summary>Operator before its operand, e.g. -x.</summary>
    Prefix,
    /// <summary>Operator between its two operands, e.g. a + b.</summary>
    Infix,
    /// <summary>Operator after its operand.</summary>
    Postfix
}
