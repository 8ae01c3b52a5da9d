/*
 * Checks the type converters. Gender gets its converter through TypeDescriptor and converts by
 * display text in both directions. DictionaryConverter maps values through a fixed dictionary and
 * converts text back only when built with reverse set. EnumerableConverter shows a collection
 * through its ToString.
 */
using System.ComponentModel;
using System.Globalization;
using ZALVOTRO.ComponentModel;
using ZALVOTRO.Contact;

namespace ZALVOTRO.Tests.Core;

public class ConverterTests
{
    private enum Stufe { keine, EF, Q1 }

    /// <summary>
    /// Passes the fixed map and the reverse flag to the base; the map's keys are also the standard
    /// values.
    /// </summary>
    private sealed class StufeConverter(bool reverse) : DictionaryConverter<Stufe, string>(
        new Dictionary<Stufe, string> { { Stufe.keine, "Keine" }, { Stufe.EF, "Einführungsphase" }, { Stufe.Q1, "Qualifikationsphase 1" } },
        reverse);

    [Theory]
    [InlineData(Gender.Male, "männlich")]
    [InlineData(Gender.Female, "weiblich")]
    [InlineData(Gender.Diverse, "diverse")]
    [InlineData(Gender.notSpecified, "ohne Angabe")]
    public void Gender_ConvertsByDisplayName(Gender gender, string text)
    {
        var converter = TypeDescriptor.GetConverter(typeof(Gender));

        // The lookup must return GenderConverter itself, not the framework's default enum
        // converter.
        Assert.IsType<GenderConverter>(converter);
        Assert.Equal(text, converter.ConvertToString(null, CultureInfo.InvariantCulture, gender));
        Assert.Equal(gender, converter.ConvertFromString(null, CultureInfo.InvariantCulture, text));
        // Padded, upper-case text still parses: the input is trimmed and compared without regard
        // to case.
        Assert.Equal(gender, converter.ConvertFromString(null, CultureInfo.InvariantCulture, $" {text.ToUpperInvariant()} "));
    }

    [Fact]
    public void Gender_AcceptsMemberNames_AndRefusesUnknownText()
    {
        var converter = new GenderConverter();

        Assert.Equal(Gender.Diverse, converter.ConvertFromString("Diverse"));
        // Text that matches no gender throws instead of giving a default value; the test does not
        // fix the exception type.
        Assert.ThrowsAny<Exception>(() => converter.ConvertFromString("unbekannt"));
    }

    [Fact]
    public void Dictionary_ConvertsBothWays_WhenReversed()
    {
        var converter = new StufeConverter(reverse: true);

        Assert.Equal("Einführungsphase", converter.ConvertToString(Stufe.EF));
        Assert.True(converter.CanConvertFrom(typeof(string)));
        Assert.Equal(Stufe.Q1, converter.ConvertFromString("Qualifikationsphase 1"));
        // Text missing from the dictionary throws NotSupportedException.
        Assert.Throws<NotSupportedException>(() => converter.ConvertFromString("Jahrgang 13"));
        // The standard values are the three keys, and they are exclusive, so a drop-down list
        // offers nothing else.
        Assert.Equal([Stufe.keine, Stufe.EF, Stufe.Q1], converter.GetStandardValues()!.Cast<Stufe>());
        Assert.True(converter.GetStandardValuesExclusive());
    }

    [Fact]
    public void Dictionary_WithoutReverse_DoesNotConvertBack()
    {
        var converter = new StufeConverter(reverse: false);

        Assert.Equal("Keine", converter.ConvertToString(Stufe.keine));
        // Without reverse, even a known text such as "Keine" cannot be converted back.
        Assert.False(converter.CanConvertFrom(typeof(string)));
        Assert.Throws<NotSupportedException>(() => converter.ConvertFromString("Keine"));
    }

    /// <summary>
    /// The attribute gives the list its converter; ConvertToString then returns the list's own
    /// ToString, "5a, 5b".
    /// </summary>
    [TypeConverter(typeof(EnumerableConverter))]
    private sealed class Klassen : List<string>
    {
        public override string ToString() => string.Join(", ", this);
    }

    [Fact]
    public void Enumerable_ShowsTheCollectionText()
    {
        var klassen = new Klassen { "5a", "5b" };

        Assert.Equal("5a, 5b", TypeDescriptor.GetConverter(klassen).ConvertToString(klassen));
    }
}
