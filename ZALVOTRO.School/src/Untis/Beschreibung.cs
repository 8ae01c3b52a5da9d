using ZALVOTRO.School.Untis.Abstraction;


namespace ZALVOTRO.School.Untis;
/// <summary>
/// Beschreibt eine Beschreibung mit Kurz- und Langnamen.
/// </summary>
public class Beschreibung(Stundenplan plan, string name) : NamedGlobalUntisElement(plan, name)
{
    /// <summary>
    /// Der Langname; gesetzt beim Import aus der master.txt.
    /// </summary>
    public string Langname { get; set; }

    /// <summary>
    /// Satz der master.txt: 0 Name, 1 Langname.
    /// </summary>
    internal override void Import(ReadOnlySpan<string> cells)
    {
        TestCellCount(cells, 2);
        Langname = cells[1];
    }
}
