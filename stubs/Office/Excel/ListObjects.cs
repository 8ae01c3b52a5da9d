// Stand-in for the Office interop (Microsoft.Office.Interop.Excel): the tables of a worksheet, as ClosedXML tables.
using ClosedXML.Excel;

namespace Microsoft.Office.Interop.Excel;

/// <summary>Die Tabellen (ListObjects) eines Blatts.</summary>
public class ListObjects(IXLWorksheet xlWorksheet)
{
    /// <summary>
    /// Macht aus dem Bereich <paramref name="Source"/> eine Tabelle, deren erste Zeile die Kopfzeile ist
    /// (<see cref="XlYesNoGuess.xlYes"/>); eine Verknüpfung (<paramref name="LinkSource"/>) kennt der Stand-in nicht.
    /// </summary>
    public ListObject AddEx(XlListObjectSourceType SourceType, object Source, object LinkSource, XlYesNoGuess XlListObjectHasHeaders)
    {
        var range = (Range)Source;
        return new ListObject(xlWorksheet.Range(range.FirstRow, range.FirstColumn, range.LastRow, range.LastColumn).CreateTable());
    }
}
