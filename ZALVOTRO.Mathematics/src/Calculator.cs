/*
 * Evaluates unary and binary operations on boxed values at runtime. Calculate switches on the
 * operation and the operand types: common int, double, bool and string pairs are computed
 * directly, comparisons go through Compare and equality through AreEqual, and membership is tested
 * for In. Anything else falls back to InvokeOperation, which looks up a user-defined operator
 * method by reflection.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Reflection;

namespace ZALVOTRO.Mathematics;

public static class Calculator
{
    /// <summary>
    /// InvokeOperation prefixes these member names with "op_", so Multiply looks up op_Multiply;
    /// renaming a member changes which operator methods are found.
    /// </summary>
    public enum Operation
    {
        LogicalNot,
        Multiply,
        Division,
        Addition,
        Subtraction,
        LessThan,
        GreaterThan,
        LessThanOrEqual,
        GreaterThanOrEqual,
        Equality,
        Inequality,
        BitwiseAnd,
        UnaryNegation,
        In,
        BitwiseOr
    }

    /// <summary>
    /// Searches for a public method with the operator name for the operands' runtime types, first
    /// on the left type and then on the right, since C# lets an operator be declared on either
    /// operand type. It is invoked without a target, as a static method; if none is found,
    /// InvalidOperationException is thrown.
    /// </summary>
    private static object InvokeOperation(Operation operation, object left, object right)
    {
        string methodName = "op_" + operation.ToString();
        Type leftType = left.GetType();
        Type rightType = right.GetType();

        // Suche auf beiden Seiten (C# static op_ logic)
        var method = leftType.GetMethod(methodName, [leftType, rightType])
                  ?? rightType.GetMethod(methodName, [leftType, rightType]);

        return method != null
            ? method.Invoke(null, [left, right])!
            : throw new InvalidOperationException($"Operation '{operation}' nicht unterstützt für {leftType.Name} und {rightType.Name}.");
    }

    /// <summary>
    /// The unary lookup searches only the operand's own type.
    /// </summary>
    private static object InvokeOperation(Operation operation, object left)
    {
        string methodName = "op_" + operation.ToString();
        Type type = left.GetType();
        var method = type.GetMethod(methodName, [type]);

        return method != null
            ? method.Invoke(null, [left])!
            : throw new InvalidOperationException($"Unäre Operation '{operation}' nicht unterstützt für {type.Name}.");
    }

    public static object Calculate(Operation operation, object value)
    {
        ArgumentNullException.ThrowIfNull(value);

        // Bools are negated directly for both LogicalNot and UnaryNegation, so -true yields false;
        // other types without a direct case need an op_ method.
        return operation switch
        {
            Operation.LogicalNot => value switch { bool b => !b, _ => InvokeOperation(operation, value) },
            Operation.UnaryNegation => value switch
            {
                int i => -i,
                double d => -d,
                float f => -f,
                decimal m => -m,
                long l => -l,
                bool b => !b,
                _ => InvokeOperation(operation, value)
            },
            _ => InvokeOperation(operation, value)
        };
    }

    public static object Calculate(Operation operation, object left, object right)
    {
        // Null operands throw ArgumentNullException, so null never reaches the type switches
        // below.
        ArgumentNullException.ThrowIfNull(left);
        // For In, right is the container; a right value that is neither a collection nor part of a
        // matching string or int pair makes In false instead of throwing.
        ArgumentNullException.ThrowIfNull(right);

        // Integer operands keep integer arithmetic, so 7 / 2 gives 3 and int division by zero
        // throws DivideByZeroException, while a double on either side gives a double, 7 / 2.0
        // giving 3.5. Addition concatenates when either side is a string, 1 + "a" giving "1a".
        // Equality treats 2 and 2.0 as equal but otherwise uses Equals, so an int 2 and a long 2
        // differ. With a bool left and a non-bool right, true & 5 gives 5, false & 5 gives false
        // and false | 5 gives 5.
        return operation switch
        {
            Operation.Multiply => left switch
            {
                int l when right is int r => l * r,
                int l when right is double r => l * r,
                double l when right is int r => l * r,
                double l when right is double r => l * r,
                _ => InvokeOperation(operation, left, right)
            },
            Operation.Division => left switch
            {
                int l when right is int r => l / r,
                int l when right is double r => l / r,
                double l when right is int r => l / r,
                double l when right is double r => l / r,
                _ => InvokeOperation(operation, left, right)
            },
            Operation.Addition => (left, right) switch
            {
                (int l, int r) => l + r,
                (int l, double r) => l + r,
                (double l, int r) => l + r,
                (double l, double r) => l + r,
                (string l, string r) => l + r,
                (string l, _) => l + right.ToString(),
                (_, string r) => left.ToString()! + r,
                _ => InvokeOperation(operation, left, right)
            },
            Operation.Subtraction => left switch
            {
                int l when right is int r => l - r,
                int l when right is double r => l - r,
                double l when right is int r => l - r,
                double l when right is double r => l - r,
                _ => InvokeOperation(operation, left, right)
            },
            Operation.Equality => AreEqual(left, right),
            Operation.Inequality => !AreEqual(left, right),
            Operation.LessThan or Operation.GreaterThan or Operation.LessThanOrEqual or Operation.GreaterThanOrEqual => Compare(operation, left, right),
            Operation.BitwiseAnd => left switch
            {
                bool l when right is bool r => l & r,
                bool l => l ? right : false,
                int l when right is int r => l & r,
                _ => InvokeOperation(operation, left, right)
            },
            Operation.BitwiseOr => left switch
            {
                bool l when right is bool r => l | r,
                bool l => l ? true : right,
                int l when right is int r => l | r,
                _ => InvokeOperation(operation, left, right)
            },
            Operation.In => right switch
            {
                // 1. IList ist der schnellste Pfad, falls verfügbar
                IList l => l.Contains(left),

                // 2. ICollection für sonstige Sammlungen
                ICollection col => CastAndContains(col, left),

                // 3. String-Logik (Substring-Check)
                string r when left is string l => r.Contains(l, StringComparison.Ordinal),

                // 4. Zahlen in String casten (z.B. in `24 in "pi024"`)
                // Wir nutzen InvariantCulture, um Komma/Punkt-Fehler zu vermeiden.
                int r when left is string l => r.ToString(CultureInfo.InvariantCulture).Contains(l, StringComparison.Ordinal),
                string r when left is int l => r.Contains(l.ToString(CultureInfo.InvariantCulture), StringComparison.Ordinal),

                _ => false
            },
            _ => throw new InvalidOperationException($"Unbekannte binäre Operation: {operation}")
        };
    }

    // Mixed int and double are compared numerically, like the comparison operators.
    private static bool AreEqual(object left, object right) => (left, right) switch
    {
        (int l, double r) => l == r,
        (double l, int r) => l == r,
        _ => left.Equals(right)
    };

    // Helper für die Vergleichsoperatoren
    private static bool Compare(Operation op, object left, object right)
    {
        // Optimierung für die häufigsten numerischen Vergleiche (ohne Reflection)
        if (left is int l && right is double rD) return CompareValues(op, ((double)l).CompareTo(rD));
        // Mixed int and double compare as doubles: 3 against 2.5 gives a positive CompareTo, so
        // GreaterThan is true. Same-type IComparable values use CompareTo; other pairs need an op_
        // method, whose absence makes InvokeOperation throw.
        if (left is double lD && right is int rI) return CompareValues(op, lD.CompareTo(rI));

        // Standard Generic Fallback (funktioniert für alle IComparables, z.B. Strings, Dates)
        if (left is IComparable cmp && left.GetType() == right?.GetType())
            return CompareValues(op, cmp.CompareTo(right));
        // Fallback: benutzerdefinierte Vergleichsoperatoren
        if (left is not null && right is not null && InvokeOperation(op, left, right) is bool result)
            return result;

        // Reached when a found operator method returns something other than a bool.
        throw new InvalidOperationException("Vergleich fehlgeschlagen.");
    }

    /// <summary>
    /// Maps the sign of CompareTo to the operation; only the four comparisons reach this, so the
    /// default false is never used by Compare.
    /// </summary>
    private static bool CompareValues(Operation op, int comparisonResult) => op switch
    {
        Operation.LessThan => comparisonResult < 0,
        Operation.LessThanOrEqual => comparisonResult <= 0,
        Operation.GreaterThan => comparisonResult > 0,
        Operation.GreaterThanOrEqual => comparisonResult >= 0,
        _ => false
    };

    /// <summary>
    /// Used by In for collections that are not IList: a linear scan using each element's Equals, so
    /// an int 1 does not match a double 1.0 here, unlike Equality.
    /// </summary>
    private static bool CastAndContains(IEnumerable collection, object item)
    {
        // Simple Fallback-Schleife, da wir hier Interface IEnumerable (und nicht IEnumerable<T>) nur untypisiert kennen.
        foreach (var obj in collection)
        {
            if (obj.Equals(item)) return true;
        }
        return false;
    }

    /// <summary>
    /// Gives display symbols: Equality prints as "=", Subtraction and UnaryNegation both print as
    /// "-", and values outside the enum give "?".
    /// </summary>
    public static string ToString(Operation operation) => operation switch
    {
        Operation.LogicalNot => "!",
        Operation.Multiply => "*",
        Operation.Division => "/",
        Operation.Addition => "+",
        Operation.Subtraction => "-",
        Operation.LessThan => "<",
        Operation.GreaterThan => ">",
        Operation.LessThanOrEqual => "<=",
        Operation.GreaterThanOrEqual => ">=",
        Operation.Equality => "=",
        Operation.Inequality => "!=",
        Operation.BitwiseAnd => "&",
        Operation.UnaryNegation => "-",
        Operation.In => "in",
        Operation.BitwiseOr => "|",
        _ => "?"
    };
}
