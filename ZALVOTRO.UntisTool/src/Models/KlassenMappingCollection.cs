using ZALVOTRO.School.Untis;

namespace ZALVOTRO.UntisTool.Models;

/// <summary>
/// Repräsentiert eine spezialisierte Sammlung von <see cref="KlassenMapping"/>-Objekten, die als Wrapper für die Kernkollektion dient.
/// </summary>
public class KlassenMappingCollection : MappingCollection<Klasse, KlassenMapping, string>
{
    /// <summary>
    /// Erstellt eine neue Instanz der <see cref="KlassenMappingCollection"/>-Klasse.
    /// </summary>
    public KlassenMappingCollection() { }
}
