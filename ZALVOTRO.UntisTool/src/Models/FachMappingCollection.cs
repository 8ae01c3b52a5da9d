using ZALVOTRO.School.Untis;

namespace ZALVOTRO.UntisTool.Models;

/// <summary>
/// Repräsentiert eine spezialisierte Sammlung von <see cref="FachMapping"/>-Objekten, die als Wrapper für die Kernkollektion dient.
/// </summary>
public class FachMappingCollection : MappingCollection<Fach, FachMapping, string>
{
    /// <summary>
    /// Erstellt eine neue Instanz der <see cref="FachMappingCollection"/>-Klasse.
    /// </summary>
    public FachMappingCollection() { }
}
