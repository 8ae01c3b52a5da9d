/*
 * Checks the expression evaluator end to end: Scanner.Compile turns a string into an expression,
 * which is then evaluated against Evaluator.Environment or against a Scope chained to it. The
 * cases cover operator precedence, functions and constants, comparisons, name lookup, and errors
 * raised while compiling or calling.
 */
using System.Globalization;
using ZALVOTRO.Mathematics;
using ZALVOTRO.Mathematics.Evaluate;

namespace ZALVOTRO.Tests.Mathematics;

public class EvaluatorTests
{
    public EvaluatorTests()
    {
        // Under de-DE the decimal separator is a comma, so literals like 2.5 still parsing shows
        // the scanner does not read numbers through the current culture; xUnit runs this
        // constructor before each test.
        CultureInfo.CurrentCulture = CultureInfo.CurrentUICulture = new CultureInfo("de-DE");
    }

    // So wertet ZALVOTRO.School UntisWert eine Wert-Zelle aus, die keine reine Zahl ist.
    private static object? Evaluate(string expression) => Scanner.Compile(expression).Evaluate(Evaluator.Environment);

    /// <summary>
    /// Worked cases: 2 ^ 3 ^ 2 groups from the right, so 3 ^ 2 = 9 and then 2 ^ 9 = 512. -2 ^ 2
    /// applies the minus after the power, giving -4. 7 / 2 gives 3, so two whole numbers divide as
    /// integers.
    /// </summary>
    [Theory]
    [InlineData("2 + 3 * 4", 14)]
    [InlineData("(2 + 3) * 4", 20)]
    [InlineData("10 - 3 - 2", 5)]
    [InlineData("2 * 3 ^ 2", 18)]
    [InlineData("2 ^ 3 ^ 2", 512)]
    [InlineData("-2 ^ 2", -4)]
    [InlineData("1000 / 4 + 0.5", 250.5)]
    [InlineData("7 / 2", 3)]
    public void Ausdruck_folgt_Vorrang_Assoziativitaet_und_Klammern(string expression, double expected)
    {
        // The result is a boxed object that may be an integer or a double, so it is converted
        // before comparing.
        Assert.Equal(expected, Convert.ToDouble(Evaluate(expression), CultureInfo.InvariantCulture));
    }

    [Theory]
    [InlineData("Max(1, 2.5) * 2", 5)]
    [InlineData("Round(2.6) + Sqrt(16)", 7)]
    [InlineData("Round(1.2345, 2)", 1.23)]
    [InlineData("2 * PI", 2 * Math.PI)]
    public void Funktionen_und_Konstanten_der_Umgebung(string expression, double expected)
    {
        Assert.Equal(expected, Convert.ToDouble(Evaluate(expression), CultureInfo.InvariantCulture));
    }

    [Theory]
    [InlineData("1 + 1 = 2", true)]
    [InlineData("3 <= 2", false)]
    [InlineData("2 != 3", true)]
    [InlineData("2.5 > 2", true)]
    public void Vergleich_liefert_bool(string expression, bool expected)
    {
        // Compared without conversion, so the result must be a boxed bool; a single = means
        // equality here.
        Assert.Equal(expected, Evaluate(expression));
    }

    [Fact]
    public void Name_wird_im_Scope_und_seinem_Owner_gesucht()
    {
        // Compiling succeeds although stunden is unknown, because names are looked up only when
        // evaluating. With stunden = 1.5 the scope gives 1500 + Max(1.5, 2) = 1502, with Max found
        // through the Owner. The bare environment lacks stunden and therefore throws.
        var expression = Scanner.Compile("stunden * 1000 + Max(stunden, 2)");
        var scope = new Scope { Owner = Evaluator.Environment };
        scope["stunden"] = 1.5;

        Assert.Equal(1502d, expression.Evaluate(scope));
        Assert.Throws<EvalException>(() => expression.Evaluate(Evaluator.Environment));
    }

    [Theory]
    [InlineData("")]
    [InlineData("1 +")]
    [InlineData("(1 + 2")]
    [InlineData("2 * * 3")]
    [InlineData("1 2")]
    [InlineData("Max(1,")]
    [InlineData("1.2.3")]
    [InlineData("3 § 4")]
    public void Fehlerhafter_Ausdruck_wirft_beim_Uebersetzen(string expression)
    {
        // All these errors must surface while compiling, before any evaluation.
        Assert.Throws<EvalException>(() => Scanner.Compile(expression));
    }

    [Fact]
    public void Aufruf_ohne_passende_Ueberladung_wirft()
    {
        Assert.Throws<EvalException>(() => Evaluate("Sqrt(1, 2)"));
    }
}
