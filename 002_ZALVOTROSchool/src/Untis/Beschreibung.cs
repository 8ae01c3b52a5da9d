using ZALVOTRO.School.Untis.Abstraction;


namespace ZALVOTRO.School.Untis;
/// <summary>
/// Beschreibt eine Beschreibung mit Kurz- und Langnamen.
/// </summary>
public class Beschreibung(Stundenplan plan, string name) : NamedGlobalUntisElement(plan, name)
{
    /// <summary>
    /// Not set by any code shown here.
    /// </summary>
    public string Langname { get; set; }
}
