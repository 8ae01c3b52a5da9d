// Stand-in for the Office interop (Microsoft.Office.Interop.Excel): no Excel process, the work is done by ClosedXML and ExcelDataReader.
namespace Microsoft.Office.Interop.Excel;

/// <summary>Die Excel-Anwendung; hält die geöffneten Arbeitsmappen.</summary>
public class Application
{
    public Application()
    {
        Workbooks = new Workbooks();
    }

    /// <summary>Ohne Fenster nur gemerkt; der Stand-in zeigt nie etwas an.</summary>
    public bool Visible { get; set; }

    /// <summary>Ohne Fenster nur gemerkt; der Stand-in fragt nie nach.</summary>
    public bool DisplayAlerts { get; set; }

    public Workbooks Workbooks { get; }

    /// <summary>Beendet die Anwendung: alle noch offenen Mappen werden ohne Speichern geschlossen.</summary>
    public void Quit()
    {
        foreach (var workbook in Workbooks.OpenWorkbooks.ToList())
            workbook.Close(false);
    }
}
