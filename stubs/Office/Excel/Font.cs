// Stand-in for the Office interop (Microsoft.Office.Interop.Excel): the font of a cell range, through ClosedXML.
namespace Microsoft.Office.Interop.Excel;

/// <summary>Die Schrift eines Bereichs.</summary>
public class Font
{
    private readonly Range _range;

    internal Font(Range range)
    {
        _range = range;
    }

    /// <summary>Fett; gelesen der Wert der linken oberen Zelle.</summary>
    public object Bold
    {
        get => _range.Style.Font.Bold;
        set => _range.Style.Font.Bold = Convert.ToBoolean(value, System.Globalization.CultureInfo.InvariantCulture);
    }
}
