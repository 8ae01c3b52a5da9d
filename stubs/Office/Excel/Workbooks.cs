// Stand-in for the Office interop (Microsoft.Office.Interop.Excel): new workbooks are ClosedXML workbooks, files are read with ExcelDataReader.
using System.Text;
using ClosedXML.Excel;
using ExcelDataReader;

namespace Microsoft.Office.Interop.Excel;

/// <summary>Die Arbeitsmappen der Anwendung.</summary>
public class Workbooks
{
    internal List<Workbook> OpenWorkbooks { get; } = [];

    /// <summary>Legt eine neue Mappe mit einem leeren Blatt an.</summary>
    public Workbook Add()
    {
        var xlWorkbook = new XLWorkbook();
        xlWorkbook.AddWorksheet("Tabelle1");
        return Register(xlWorkbook);
    }

    /// <summary>
    /// Öffnet eine .xls- oder .xlsx-Datei: ExcelDataReader liest jedes Blatt Zelle für Zelle an seine
    /// Stelle in eine Mappe im Speicher; die Datei selbst bleibt unverändert.
    /// </summary>
    public Workbook Open(string Filename)
    {
        // ExcelDataReader braucht unter .NET die Codepages (z. B. 1252) der alten .xls-Dateien.
        Encoding.RegisterProvider(CodePagesEncodingProvider.Instance);

        var xlWorkbook = new XLWorkbook();
        using (var stream = File.Open(Filename, FileMode.Open, FileAccess.Read, FileShare.ReadWrite))
        using (var reader = ExcelReaderFactory.CreateReader(stream))
        {
            do
            {
                var worksheet = xlWorkbook.AddWorksheet(reader.Name);
                var row = 0;
                while (reader.Read())
                {
                    row++;
                    for (var column = 0; column < reader.FieldCount; column++)
                    {
                        var value = reader.GetValue(column);
                        if (value != null)
                            worksheet.Cell(row, column + 1).Value = XLCellValue.FromObject(value);
                    }
                }
            }
            while (reader.NextResult());
        }
        return Register(xlWorkbook);
    }

    private Workbook Register(XLWorkbook xlWorkbook)
    {
        var workbook = new Workbook(this, xlWorkbook);
        OpenWorkbooks.Add(workbook);
        return workbook;
    }
}
