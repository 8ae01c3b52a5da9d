// Stand-in for the Office interop (Microsoft.Office.Interop.Excel): the worksheets of a ClosedXML workbook.
using ClosedXML.Excel;

namespace Microsoft.Office.Interop.Excel;

/// <summary>Die Blätter einer Mappe.</summary>
public class Sheets(XLWorkbook xlWorkbook)
{
    /// <summary>Ein Blatt nach Position (1-basiert), als object wie bei Excel.</summary>
    public object this[object Index] => new Worksheet(xlWorkbook.Worksheet(Convert.ToInt32(Index, System.Globalization.CultureInfo.InvariantCulture)));
}
