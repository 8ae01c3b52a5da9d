// Stand-in for the Office interop (Microsoft.Office.Interop.Excel): a table (ListObject) as a ClosedXML table.
using ClosedXML.Excel;

namespace Microsoft.Office.Interop.Excel;

/// <summary>Eine Tabelle auf einem Blatt.</summary>
public class ListObject(IXLTable xlTable)
{
    public string Name
    {
        get => xlTable.Name;
        set => xlTable.Name = value;
    }

    /// <summary>Der Tabellenstil nach Excel-Namen, z. B. "TableStyleMedium2".</summary>
    public object TableStyle
    {
        get => xlTable.Theme.Name;
        set => xlTable.Theme = XLTableTheme.FromName((string)value);
    }
}
