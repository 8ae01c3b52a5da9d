/*
 * Holds a value from an Untis data file together with how it applies to a base value: as a plain
 * value, an assignment (=), an addition (+) or a multiplication (*). The string constructor reads
 * an optional operator prefix and then the number, where integer text counts in thousandths, and
 * Export writes the value back in that thousandths form with its prefix. Calculate applies the
 * stored operation to a given base value. Equality compares the operation and the stored double
 * exactly.
 */
using System;
using System.Globalization;

namespace ZALVOTRO.School.Untis;

/// <summary>
/// Repräsentiert einen berechneten Wert (z.B. Deputatswert/Stunden) in einer Untis-Datendatei.
/// Unterstützt die Operationen Wert, Zuweisung, Addition und Multiplikation.
/// </summary>
public readonly struct UntisWert : IEquatable<UntisWert>
{
    /// <summary>
    /// Der Wert reiner Null.
    /// </summary>
    public static readonly UntisWert Empty = new UntisWert(Operation.None, 0d);

    /// <summary>
    /// None marks an absent value: Calculate then passes the base value through unchanged and
    /// Export yields null.
    /// </summary>
    private enum Operation : byte
    {
        None = 0,
        Value = 1,
        IstGleich = 2,
        Addition = 3,
        Multiplikation = 4,
    }

    private readonly Operation _operation;
    private readonly double _value;

    public override bool Equals(object? obj) => obj is UntisWert t && Equals(t);

    public override int GetHashCode() => HashCode.Combine(_operation, _value);

    /// <summary>
    /// Display form with at most three decimals, for example an Addition of 1.5 gives "+ 1.5";
    /// unlike Export it shows the real value, not thousandths.
    /// </summary>
    public override string ToString()
    {
        return _operation switch
        {
            Operation.None => "",
            Operation.Value => $"{_value:0.###}",
            Operation.IstGleich => $"= {_value:0.###}",
            Operation.Addition => $"+ {_value:0.###}",
            Operation.Multiplikation => $"*{_value:0.###}",
            _ => "Unbekannte Wertberechnung!",
        };
    }

    /// <summary>
    /// The doubles are compared with ==, so values must match exactly; any instance built from a
    /// blank string equals Empty.
    /// </summary>
    public bool Equals(UntisWert other) => other._operation == _operation && other._value == _value;

    public static bool operator ==(UntisWert left, UntisWert right) => left.Equals(right);

    public static bool operator !=(UntisWert left, UntisWert right) => !left.Equals(right);

    private UntisWert(Operation operation, double value)
    {
        _operation = operation;
        _value = value;
    }

    /// <summary>
    /// Initialisiert eine neue Instanz der <see cref="UntisWert"/> aus einem Rechenausdruck.
    /// Format: optionales Operationszeichen (*, + oder =) gefolgt vom Wert.
    /// </summary>
    public UntisWert(string term)
    {
        // Blank or whitespace-only input gives the same state as Empty.
        if (string.IsNullOrWhiteSpace(term))
        {
            _operation = Operation.None;
            _value = 0d;
            return;
        }

        ReadOnlySpan<char> span = term.AsSpan().Trim();
        if (span.IsEmpty)
        {
            _operation = Operation.None;
            _value = 0d;
            return;
        }

        // Only the first character decides the operation; without one of the three prefixes the
        // whole text is the value, so "-500" is a Value of -0.5.
        char first = span[0];
        switch (first)
        {
            case '*':
                _operation = Operation.Multiplikation;
                span = span.Slice(1);
                break;
            case '+':
                _operation = Operation.Addition;
                span = span.Slice(1);
                break;
            case '=':
                _operation = Operation.IstGleich;
                span = span.Slice(1);
                break;
            default:
                _operation = Operation.Value;
                break;
        }

        // Trimming again allows a space between prefix and number, as in "+ 500".
        span = span.Trim();

        // Versuche Integer-Wert mit 3 Nachkommastellen (z.B. 1000 = 1.0, 500 = 0.5)
        if (int.TryParse(span, NumberStyles.Integer, CultureInfo.InvariantCulture, out int intValue))
        {
            // Integer text is read as thousandths: "1500" gives 1.5 and "*2000" gives a factor of
            // 2.
            _value = intValue / 1000d;
            return;
        }

        // Fallback: Double parsing
        if (double.TryParse(span, NumberStyles.Any, CultureInfo.InvariantCulture, out double doubleValue))
        {
            // Non-integer text such as "1.5" is stored as is, without dividing by 1000, so "1.5"
            // and "1500" both yield 1.5.
            _value = doubleValue;
            return;
        }

        // Fallback: Arithmetische Auswertung des Ausdrucks
        _value = EvaluateExpression(span.ToString());
    }

    /// <summary>
    /// Gibt den Kalkulationstext im Format für die Untis-Datendatei zurück.
    /// </summary>
    public string? Export
    {
        // Multiplies by 1000 and rounds to a whole number, so 1.5 becomes "1500" and an Addition
        // of 0.25 becomes "+250"; digits below a thousandth are lost.
        get
        {
            return _operation switch
            {
                Operation.None => null,
                Operation.Value => $"{_value * 1000d:0}",
                Operation.IstGleich => $"={_value * 1000d:0}",
                Operation.Addition => $"+{_value * 1000d:0}",
                Operation.Multiplikation => $"*{_value * 1000d:0}",
                _ => null,
            };
        }
    }

    /// <summary>
    /// Führt die Berechnung basierend auf dem übergebenen Ausgangswert aus.
    /// </summary>
    public double Calculate(double value)
    {
        // Value and IstGleich both replace the base value; with a base of 10, "+500" gives 10.5
        // and "*2000" gives 20.
        return _operation switch
        {
            Operation.None => value,
            Operation.Value => _value,
            Operation.IstGleich => _value,
            Operation.Addition => value + _value,
            Operation.Multiplikation => value * _value,
            _ => throw new InvalidOperationException("Unbekannte Wertberechnung!"),
        };
    }

    // Auswertung des Ausdrucks über den Formel-Scanner; Fehler ergeben 0
    private static double EvaluateExpression(string expression)
    {
        try
        {
            var parsedExpr = ZALVOTRO.Mathematics.Evaluate.Scanner.Compile(expression);
            object result = parsedExpr.Evaluate(ZALVOTRO.Mathematics.Evaluate.Evaluator.Environment);
            return Convert.ToDouble(result, CultureInfo.InvariantCulture);
        }
        catch
        {
            // The operation set from the prefix stays in place, so an unreadable term with a "+"
            // prefix becomes an Addition of 0.
            return 0d;
        }
    }
}
