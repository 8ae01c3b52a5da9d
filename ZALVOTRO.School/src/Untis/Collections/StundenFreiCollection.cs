using ZALVOTRO.School.Untis.Abstraction;

namespace ZALVOTRO.School.Untis.Collections;

/// <summary>
/// Unterrichtsfreie Stunden in der Reihenfolge der Datensätze.
/// </summary>
public class StundenFreiCollection(Stundenplan plan)
    : CustomUntisElementCollection<StundeFrei>(plan);
