// Stand-in for the Office interop (Microsoft.Office.Interop.Excel): a cell range, read and written through ClosedXML.
using ClosedXML.Excel;

namespace Microsoft.Office.Interop.Excel;

/// <summary>Ob ein Bereich als Zellen, als Spalten oder als Zeilen angesprochen wird (wie Excels Cells/Columns/Rows).</summary>
internal enum RangeKind
{
    Cells,
    Columns,
    Rows,
}

/// <summary>Ein rechteckiger Zellbereich eines Blatts (Zeilen und Spalten 1-basiert).</summary>
public class Range
{
    private readonly IXLWorksheet _xlWorksheet;
    private readonly RangeKind _kind;

    internal Range(IXLWorksheet xlWorksheet, int firstRow, int firstColumn, int lastRow, int lastColumn, RangeKind kind)
    {
        _xlWorksheet = xlWorksheet;
        FirstRow = firstRow;
        FirstColumn = firstColumn;
        LastRow = lastRow;
        LastColumn = lastColumn;
        _kind = kind;
    }

    internal int FirstRow { get; }
    internal int FirstColumn { get; }
    internal int LastRow { get; }
    internal int LastColumn { get; }

    /// <summary>
    /// Bei Spalten (<c>Columns[n]</c>) die n-te Spalte des Bereichs, sonst die Zelle
    /// <c>[zeile, spalte]</c> relativ zur linken oberen Ecke; als object wie bei Excel.
    /// </summary>
    public object this[object RowIndex, object? ColumnIndex = null]
    {
        get
        {
            var index = Convert.ToInt32(RowIndex, System.Globalization.CultureInfo.InvariantCulture);
            if (_kind == RangeKind.Columns)
                return new Range(_xlWorksheet, FirstRow, FirstColumn + index - 1, LastRow, FirstColumn + index - 1, RangeKind.Cells);
            var column = Convert.ToInt32(ColumnIndex, System.Globalization.CultureInfo.InvariantCulture);
            return new Range(_xlWorksheet, FirstRow + index - 1, FirstColumn + column - 1, FirstRow + index - 1, FirstColumn + column - 1, RangeKind.Cells);
        }
    }

    public Range Columns => new(_xlWorksheet, FirstRow, FirstColumn, LastRow, LastColumn, RangeKind.Columns);

    public Range Rows => new(_xlWorksheet, FirstRow, FirstColumn, LastRow, LastColumn, RangeKind.Rows);

    public Font Font => new(this);

    /// <summary>Das Zahlenformat; gelesen das der linken oberen Zelle.</summary>
    public object NumberFormat
    {
        get => Style.NumberFormat.Format;
        set => Style.NumberFormat.Format = (string)value;
    }

    /// <summary>
    /// Die Werte ohne Excel-Datumstyp: gelesen ein 1-basiertes object[zeile, spalte] (eine einzelne
    /// Zelle liefert ihren Wert selbst), Datum/Zeit als OLE-Automation-double, leere Zellen null.
    /// Geschrieben ein 2D-Array ab der linken oberen Ecke oder ein Wert für alle Zellen; "" leert eine Zelle.
    /// </summary>
    public object? Value2
    {
        get
        {
            if (FirstRow == LastRow && FirstColumn == LastColumn)
                return ToValue2(_xlWorksheet.Cell(FirstRow, FirstColumn).Value);

            var values = (object?[,])Array.CreateInstance(typeof(object), [LastRow - FirstRow + 1, LastColumn - FirstColumn + 1], [1, 1]);
            for (var row = FirstRow; row <= LastRow; row++)
                for (var column = FirstColumn; column <= LastColumn; column++)
                    values[row - FirstRow + 1, column - FirstColumn + 1] = ToValue2(_xlWorksheet.Cell(row, column).Value);
            return values;
        }
        set
        {
            if (value is Array { Rank: 2 } array)
            {
                for (var row = 0; row < array.GetLength(0); row++)
                    for (var column = 0; column < array.GetLength(1); column++)
                        _xlWorksheet.Cell(FirstRow + row, FirstColumn + column).Value =
                            ToCellValue(array.GetValue(array.GetLowerBound(0) + row, array.GetLowerBound(1) + column));
            }
            else
            {
                XlRange.Value = ToCellValue(value);
            }
        }
    }

    /// <summary>Passt Spaltenbreiten (bei Columns) bzw. Zeilenhöhen (bei Rows) an den Inhalt des Bereichs an.</summary>
    public object AutoFit()
    {
        if (_kind == RangeKind.Columns)
            _xlWorksheet.Columns(FirstColumn, LastColumn).AdjustToContents(FirstRow, LastRow);
        else
            _xlWorksheet.Rows(FirstRow, LastRow).AdjustToContents();
        return true;
    }

    internal IXLRange XlRange => _xlWorksheet.Range(FirstRow, FirstColumn, LastRow, LastColumn);

    /// <summary>Ganze Spalten bekommen das Format der Spalte, sonst der Bereich selbst.</summary>
    internal IXLStyle Style => FirstRow == 1 && LastRow == XLHelper.MaxRowNumber
        ? _xlWorksheet.Columns(FirstColumn, LastColumn).Style
        : XlRange.Style;

    private static XLCellValue ToCellValue(object? value)
        => value is null or "" ? Blank.Value : XLCellValue.FromObject(value);

    private static object? ToValue2(XLCellValue value) => value.Type switch
    {
        XLDataType.Blank => null,
        XLDataType.Boolean => value.GetBoolean(),
        XLDataType.Number => value.GetNumber(),
        XLDataType.Text => value.GetText(),
        XLDataType.DateTime => value.GetDateTime().ToOADate(),
        XLDataType.TimeSpan => value.GetTimeSpan().TotalDays,
        _ => value.ToString(),
    };
}
