// Stand-in for the Office interop (Microsoft.Office.Interop.Excel): a worksheet of a ClosedXML workbook.
using ClosedXML.Excel;

namespace Microsoft.Office.Interop.Excel;

/// <summary>Ein Tabellenblatt.</summary>
public class Worksheet
{
    private readonly IXLWorksheet _xlWorksheet;

    internal Worksheet(IXLWorksheet xlWorksheet)
    {
        _xlWorksheet = xlWorksheet;
        Range = new RangeIndexer(xlWorksheet);
        ListObjects = new ListObjects(xlWorksheet);
    }

    /// <summary>Alle Zellen des Blatts; <c>Cells[zeile, spalte]</c> liefert eine Zelle.</summary>
    public Range Cells => new(_xlWorksheet, 1, 1, XLHelper.MaxRowNumber, XLHelper.MaxColumnNumber, RangeKind.Cells);

    /// <summary>Alle Spalten des Blatts; <c>Columns[n]</c> liefert die n-te Spalte.</summary>
    public Range Columns => new(_xlWorksheet, 1, 1, XLHelper.MaxRowNumber, XLHelper.MaxColumnNumber, RangeKind.Columns);

    /// <summary><c>Range[zelle1, zelle2]</c>: der Bereich zwischen zwei Zellen.</summary>
    public RangeIndexer Range { get; }

    /// <summary>Der benutzte Bereich; ein leeres Blatt liefert A1.</summary>
    public Range UsedRange
    {
        get
        {
            var used = _xlWorksheet.RangeUsed();
            return used is null
                ? new Range(_xlWorksheet, 1, 1, 1, 1, RangeKind.Cells)
                : new Range(_xlWorksheet, used.RangeAddress.FirstAddress.RowNumber, used.RangeAddress.FirstAddress.ColumnNumber,
                    used.RangeAddress.LastAddress.RowNumber, used.RangeAddress.LastAddress.ColumnNumber, RangeKind.Cells);
        }
    }

    public ListObjects ListObjects { get; }

    /// <summary>Trägt die Schreibweise <c>worksheet.Range[zelle1, zelle2]</c> der COM-Eigenschaft mit Parametern.</summary>
    public sealed class RangeIndexer(IXLWorksheet xlWorksheet)
    {
        public Range this[object Cell1, object Cell2]
        {
            get
            {
                var first = (Range)Cell1;
                var last = (Range)Cell2;
                return new Range(xlWorksheet,
                    Math.Min(first.FirstRow, last.FirstRow), Math.Min(first.FirstColumn, last.FirstColumn),
                    Math.Max(first.LastRow, last.LastRow), Math.Max(first.LastColumn, last.LastColumn), RangeKind.Cells);
            }
        }
    }
}
