namespace ZALVOTRO.Office.Excel;
/// <summary>
/// Ein importiertes Objekt, das sich die Excel-Zeile merkt, aus der es gelesen wurde.
/// </summary>
public interface IHasRowIndex
{
    /// <summary>Zeile im gelesenen Bereich (1-basiert, Kopfzeile = 1).</summary>
    int Row { get; set; }
}
