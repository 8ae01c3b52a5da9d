/*
 * Tests for the CSV reader and the text parsing helpers, run under de-DE culture. Read wraps UTF-8
 * text in a memory stream and reads it with CSVReader<Row>, using a header row and the given
 * delimiter. The reader tests show that header cells are matched to the Column names whatever
 * their order or case. The remaining tests cover the string and span overloads of ParseText,
 * ParseOrDefault, ParseOrNull and the ref-returning Split.
 */
using System.ComponentModel.DataAnnotations.Schema;
using System.Globalization;
using System.Text;
using ZALVOTRO.Core;
using ZALVOTRO.Text.CSV;

namespace ZALVOTRO.Tests.Core;

public class CsvTests
{
    public CsvTests()
    {
        // xUnit builds a new instance for each test, so every test runs under de-DE, where "1,5"
        // reads as 1.5.
        CultureInfo.CurrentCulture = CultureInfo.CurrentUICulture = new CultureInfo("de-DE");
    }

    public class Row
    {
        [Column("studentId")]
        public int StudentId { get; set; }

        [Column("name")]
        public string? Name { get; set; }

        /// <summary>
        /// The non-empty default shows whether an empty or missing cell left the property
        /// untouched.
        /// </summary>
        [Column("note")]
        public string Note { get; set; } = "unverändert";

        [Column("wert")]
        public double? Wert { get; set; }
    }

    /// <summary>
    /// Read passes CurrentCulture to the settings, so numbers are read with the de-DE comma.
    /// </summary>
    private static List<Row> Read(string text, char delimiter)
    {
        var settings = new CSVFileSettings
        {
            HasHeader = true,
            CultureInfo = CultureInfo.CurrentCulture,
            LineSettings = new() { Delimiter = delimiter }
        };
        using var stream = new MemoryStream(Encoding.UTF8.GetBytes(text));
        using var reader = new CSVReader<Row>(stream, settings);
        return reader.ReadRecords().ToList();
    }

    [Fact]
    public void Reader_MapsColumnsByHeaderName()
    {
        // Header order differs from the properties, its case differs from the Column names and
        // one column is unknown.
        var rows = Read("NAME;extra;wert;STUDENTID;note\n" +
                        "\"Müller; Anna\";x;1,5;17;\"sagt \"\"hallo\"\"\"\n" +
                        "\n" +
                        "Schmidt;y;;18;\n", ';');

        // The blank line between the records yields no row, so only two come back.
        Assert.Equal(2, rows.Count);
        Assert.Equal((17, "Müller; Anna", "sagt \"hallo\"", 1.5), (rows[0].StudentId, rows[0].Name, rows[0].Note, rows[0].Wert));
        // Empty cells leave the properties as constructed.
        Assert.Equal((18, "Schmidt", "unverändert", (double?)null), (rows[1].StudentId, rows[1].Name, rows[1].Note, rows[1].Wert));
    }

    [Fact]
    public void Reader_QuotedLineBreak_StaysInItsCell()
    {
        // The line break inside quotes stays in the note, and row 2's empty note keeps its
        // default.
        var rows = Read($"studentId;note;name\n1;\"Zeile 1{Environment.NewLine}Zeile 2\";Anna\n2;;Ben\n", ';');

        Assert.Equal([(1, $"Zeile 1{Environment.NewLine}Zeile 2", "Anna"), (2, "unverändert", "Ben")], rows.Select(r => (r.StudentId, r.Note, r.Name)));
    }

    [Fact]
    public void Reader_ShortRowLeavesTrailingPropertiesUnset()
    {
        // The data row has two cells for three header columns, so Note keeps its constructed
        // value.
        var rows = Read("studentId\tname\tnote\n5\tKurz\n", '\t');

        Assert.Equal((5, "Kurz", "unverändert"), (rows[0].StudentId, rows[0].Name, rows[0].Note));
    }

    [Theory]
    [InlineData("a,b,c", new[] { "a", "b", "c" })]
    [InlineData("\"a,b\",c", new[] { "a,b", "c" })]
    [InlineData("\"a\"\"b\",\"\"", new[] { "a\"b", "" })]
    [InlineData("a,,", new[] { "a", "", "" })]
    [InlineData("", new[] { "" })]
    [InlineData("1,\"Text, mit Komma\",\"\"\"zitiert\"\"\",4", new[] { "1", "Text, mit Komma", "\"zitiert\"", "4" })]
    public void ParseText_SplitsCellsAndUnquotes(string line, string[] expected)
    {
        // The same line is split by both overloads: the string one with default settings (comma
        // and double quote, as the expected values show) and the span one, which fills a buffer
        // and returns the cell count.
        Assert.Equal(expected, line.ParseText(new CSVLineSettings()));

        var cells = new string[64];
        int count = line.AsSpan().ParseText(',', '"', cells);
        Assert.Equal(expected, cells[..count]);
    }

    [Fact]
    public void ParseText_SpanDropsCellsBeyondTheBuffer()
    {
        var cells = new string[2];

        // With room for only 2 cells, "c" is dropped and the count is 2.
        Assert.Equal(2, "a,b,c".AsSpan().ParseText(',', '"', cells));
        Assert.Equal(["a", "b"], cells);
    }

    [Theory]
    [InlineData("2550", 2550d)]
    [InlineData("1.5", 1.5d)]
    [InlineData("", 0d)]
    [InlineData("x", 0d)]
    public void ParseOrDefault_ReadsInvariantNumbersAndFallsBackToZero(string text, double expected)
    {
        Assert.Equal(expected, text.ParseOrDefault(provider: NumberFormatInfo.InvariantInfo));
    }

    [Theory]
    [InlineData("7", 7)]
    [InlineData("", null)]
    [InlineData("7a", null)]
    public void ParseOrNull_GivesNullForUnreadableText(string text, int? expected)
    {
        Assert.Equal(expected, text.ParseOrNull<int>());
        // "7a" fails to parse, so ParseOrDefault returns the fallback -1 given here.
        Assert.Equal(expected ?? -1, text.ParseOrDefault(-1));
    }

    [Fact]
    public void Split_ReturnsHeadAndHandsBackRest()
    {
        string name = "Muster Max Paul";
        // The text before the first space is returned and the rest is written back into name; with
        // no space, the whole string is returned and the ref becomes empty.
        string last = name.Split(ref name, " ");
        Assert.Equal(("Muster", "Max Paul"), (last, name));

        string single = "Muster";
        Assert.Equal(("Muster", ""), (single.Split(ref single, " "), single));
    }
}
