using ZALVOTRO.School.Untis;

namespace ZALVOTRO.UntisTool.Models;

/// <summary>
/// Repräsentiert eine spezialisierte Sammlung von <see cref="KlausurMapping"/>-Objekten, die als Wrapper für die Kernkollektion dient.
/// </summary>
/// <remarks>
/// Erstellt eine neue Instanz der <see cref="KlausurMappingCollection"/>-Klasse.
/// </remarks>
public class KlausurMappingCollection() : MappingCollection<Klausur, KlausurMapping, int>;
