using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;

namespace ZALVOTRO.Mathematics.Evaluate;

/// <summary>
/// Compiles a formula into an Eval tree. Precedence from low to high: comparison (=, !=, &lt;,
/// &gt;, &lt;=, &gt;=), + and -, * and /, prefix -, ^ (right-associative); then numbers, names,
/// function calls Name(a, b) and parentheses. Numbers use the invariant culture: integers become
/// int, others double.
/// </summary>
public sealed class Scanner
{
    private static readonly string[] ComparisonSigns = ["<=", ">=", "!=", "<", ">", "="];
    private static readonly string[] AdditionSigns = ["+", "-"];
    private static readonly string[] MultiplicationSigns = ["*", "/"];

    private readonly string _text;
    private int _position;

    private Scanner(string text) => _text = text;

    /// <summary>
    /// Throws an EvalException naming the position when the text is not a complete expression.
    /// </summary>
    public static Eval Compile(string expression)
    {
        ArgumentNullException.ThrowIfNull(expression);

        var scanner = new Scanner(expression);
        var result = scanner.ReadComparison();
        if (scanner.Peek() != '\0') throw scanner.Error($"Unerwartetes Zeichen '{scanner.Peek()}'");
        return result;
    }

    private Eval ReadComparison() => ReadInfix(ComparisonSigns, ReadAddition);

    private Eval ReadAddition() => ReadInfix(AdditionSigns, ReadMultiplication);

    private Eval ReadMultiplication() => ReadInfix(MultiplicationSigns, ReadUnary);

    // Links-assoziativ: 10 - 3 - 2 wird zu ((10 - 3) - 2)
    private Eval ReadInfix(string[] signs, Func<Eval> readOperand)
    {
        var left = readOperand();
        while (signs.FirstOrDefault(Accept) is { } sign)
            left = Bind(new EvalSymbol(sign, CtrlType.Infix), left, readOperand());
        return left;
    }

    private Eval ReadUnary() => Accept("-") ? Bind(new EvalSymbol("-", CtrlType.Prefix), ReadUnary()) : ReadPower();

    // Rechts-assoziativ und stärker als das Vorzeichen: -2^2 ist -4, 2^3^2 ist 2^9
    private Eval ReadPower()
    {
        var basis = ReadPrimary();
        return Accept("^") ? Bind(new EvalSymbol("^", CtrlType.Infix), basis, ReadUnary()) : basis;
    }

    private Eval ReadPrimary()
    {
        var current = Peek();
        if (Accept("("))
        {
            var inner = ReadComparison();
            Expect(")");
            return inner;
        }
        if (char.IsDigit(current) || current == '.') return ReadNumber();
        if (!char.IsLetter(current) && current != '_')
            throw Error(current == '\0' ? "Unerwartetes Ende des Ausdrucks" : $"Unerwartetes Zeichen '{current}'");

        var symbol = new EvalSymbol(ReadWhile(c => char.IsLetterOrDigit(c) || c == '_'));
        if (!Accept("(")) return symbol;

        var arguments = new List<Eval>();
        if (!Accept(")"))
        {
            do arguments.Add(ReadComparison()); while (Accept(","));
            Expect(")");
        }
        return Bind(symbol, [.. arguments]);
    }

    private Eval ReadNumber()
    {
        var text = ReadWhile(c => char.IsDigit(c) || c == '.');
        if (int.TryParse(text, NumberStyles.None, CultureInfo.InvariantCulture, out var integer)) return new EvalConstant(integer);
        if (double.TryParse(text, NumberStyles.AllowDecimalPoint, CultureInfo.InvariantCulture, out var number)) return new EvalConstant(number);
        throw Error($"Ungültige Zahl '{text}'");
    }

    // Die Argumente werden in ihrer Reihenfolge gestapelt; EvalNode stellt diese Reihenfolge wieder her.
    private static Eval Bind(EvalSymbol symbol, params Eval[] arguments) => symbol.BindArguments(new Stack<Eval>(arguments));

    private string ReadWhile(Func<char, bool> predicate)
    {
        var start = _position;
        while (_position < _text.Length && predicate(_text[_position])) _position++;
        return _text[start.._position];
    }

    /// <summary>
    /// Skips white space and returns the next character, or '\0' at the end.
    /// </summary>
    private char Peek()
    {
        while (_position < _text.Length && char.IsWhiteSpace(_text[_position])) _position++;
        return _position < _text.Length ? _text[_position] : '\0';
    }

    private bool Accept(string sign)
    {
        Peek();
        if (!_text.AsSpan(_position).StartsWith(sign, StringComparison.Ordinal)) return false;
        _position += sign.Length;
        return true;
    }

    private void Expect(string sign)
    {
        if (!Accept(sign)) throw Error($"'{sign}' erwartet");
    }

    private EvalException Error(string message) => new($"{message} an Position {_position + 1} in '{_text}'.");
}
