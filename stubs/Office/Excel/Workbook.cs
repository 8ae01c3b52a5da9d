// Stand-in for the Office interop (Microsoft.Office.Interop.Excel): a workbook held as a ClosedXML workbook.
using ClosedXML.Excel;

namespace Microsoft.Office.Interop.Excel;

/// <summary>Eine Arbeitsmappe.</summary>
public class Workbook
{
    private readonly Workbooks _workbooks;
    private readonly XLWorkbook _xlWorkbook;

    internal Workbook(Workbooks workbooks, XLWorkbook xlWorkbook)
    {
        _workbooks = workbooks;
        _xlWorkbook = xlWorkbook;
        Worksheets = new Sheets(xlWorkbook);
    }

    /// <summary>Das aktive Blatt (als object wie bei Excel; der Aufrufer castet auf <see cref="Worksheet"/>).</summary>
    public object ActiveSheet => new Worksheet(_xlWorkbook.Worksheets.FirstOrDefault(ws => ws.TabActive) ?? _xlWorkbook.Worksheet(1));

    public Sheets Worksheets { get; }

    /// <summary>Speichert die Mappe im Format .xlsx unter dem angegebenen Namen.</summary>
    public void SaveAs(object Filename)
    {
        _xlWorkbook.SaveAs((string)Filename);
    }

    /// <summary>
    /// Schließt die Mappe. Der Stand-in speichert dabei nie (ExcelTool ruft nur Close(false));
    /// gespeichert wird mit <see cref="SaveAs"/>.
    /// </summary>
    public void Close(object SaveChanges)
    {
        _workbooks.OpenWorkbooks.Remove(this);
        _xlWorkbook.Dispose();
    }
}
