/*
 * Tests ExcelTool.Export in three ways. The first uses an ExcelMapping that gives a header, value
 * selector and number format per column, plus a table style. The second uses properties marked by
 * the Excel attribute, and the third an empty list. Each export goes to a unique temp file, which
 * is reopened with ClosedXML to check headers, values, formats and tables, and then deleted in
 * finally.
 */
using System.Globalization;
using ClosedXML.Excel;
using ZALVOTRO.Office.Excel;

namespace ZALVOTRO.Tests.Office;

public class ExcelToolTests
{
    public ExcelToolTests()
    {
        // Runs under de-DE; the number formats asserted later must still read exactly as given in
        // the mapping.
        CultureInfo.CurrentCulture = CultureInfo.CurrentUICulture = new CultureInfo("de-DE");
    }

    /// <summary>
    /// Fach is nullable so that a row can test an empty cell.
    /// </summary>
    private sealed record Zeile(DateOnly Datum, int Stunde, string? Fach, double Wert);

    private sealed class Lehrkraft
    {
        /// <summary>
        /// Name overrides the header. The plain attribute on Stunden falls back to the property
        /// name, and the unmarked NichtExportiert must not appear.
        /// </summary>
        [Excel(Name = "Kürzel")]
        public string Kurzname { get; set; } = "";

        [Excel]
        public double Stunden { get; set; }

        public string NichtExportiert { get; set; } = "x";
    }

    /// <summary>
    /// A GUID in N format keeps separate test runs from sharing a file.
    /// </summary>
    private static string TempFile(string extension) => Path.Combine(Path.GetTempPath(), $"ExcelToolTests_{Guid.NewGuid():N}{extension}");

    [Fact]
    public void Export_WithMapping_WritesHeaderCellsFormatsAndTable()
    {
        var file = TempFile(".xlsx");
        // Each entry is a header, a value selector and a number format; @ is Excel's text format.
        var mapping = new ExcelMapping<Zeile>
        {
            { "Datum", z => z.Datum, "m/d/yyyy" },
            { "Stunde", z => z.Stunde, "0" },
            { "Fach", z => z.Fach, "@" },
            { "Wert", z => z.Wert, "0.000" },
        };
        // The second row has no Fach, so its cell is expected to stay empty.
        Zeile[] items = [new(new DateOnly(2024, 3, 15), 3, "M", 1.25), new(new DateOnly(2024, 3, 18), 5, null, 0.5)];

        try
        {
            ExcelTool.Export(file, items, mapping, new ExportOptions { TableStyle = "TableStyleMedium2" });

            using var workbook = new XLWorkbook(file);
            var sheet = workbook.Worksheet(1);
            Assert.Equal(["Datum", "Stunde", "Fach", "Wert"], Enumerable.Range(1, 4).Select(c => sheet.Cell(1, c).GetText()));
            Assert.True(sheet.Cell(1, 1).Style.Font.Bold);
            // The DateOnly value comes back as a DateTime at midnight.
            Assert.Equal(new DateTime(2024, 3, 15), sheet.Cell(2, 1).GetDateTime());
            Assert.Equal(3, sheet.Cell(2, 2).GetDouble());
            Assert.Equal("M", sheet.Cell(2, 3).GetText());
            Assert.Equal(1.25, sheet.Cell(2, 4).GetDouble());
            Assert.True(sheet.Cell(3, 3).IsEmpty());
            Assert.Equal(0.5, sheet.Cell(3, 4).GetDouble());
            Assert.Equal("0.000", sheet.Cell(3, 4).Style.NumberFormat.Format);
            // Giving a TableStyle creates one table named ExportDaten over the header and both
            // rows, A1:D3.
            var table = Assert.Single(sheet.Tables);
            Assert.Equal("ExportDaten", table.Name);
            Assert.Equal("TableStyleMedium2", table.Theme.Name);
            Assert.Equal("A1:D3", table.RangeAddress.ToString());
        }
        finally
        {
            File.Delete(file);
        }
    }

    [Fact]
    public void Export_WithExcelAttributes_WritesOnlyMarkedPropertiesWithoutTable()
    {
        var file = TempFile(".xlsx");
        try
        {
            ExcelTool.Export(file, [new Lehrkraft { Kurzname = "MÜL", Stunden = 25.5 }]);

            using var workbook = new XLWorkbook(file);
            var sheet = workbook.Worksheet(1);
            // A1:B2 shows that only two columns and one data row were written.
            Assert.Equal("A1:B2", sheet.RangeUsed()!.RangeAddress.ToString());
            Assert.Equal(["Kürzel", "Stunden"], [sheet.Cell(1, 1).GetText(), sheet.Cell(1, 2).GetText()]);
            Assert.Equal("MÜL", sheet.Cell(2, 1).GetText());
            Assert.Equal(25.5, sheet.Cell(2, 2).GetDouble());
            // No ExportOptions were given, so no table is expected.
            Assert.Empty(sheet.Tables);
        }
        finally
        {
            File.Delete(file);
        }
    }

    [Fact]
    public void Export_EmptyList_WritesNoFile()
    {
        var file = TempFile(".xlsx");

        ExcelTool.Export(file, Array.Empty<Lehrkraft>());

        // No workbook is written for an empty list, so there is nothing to delete.
        Assert.False(File.Exists(file));
    }
}
