/*
 * Anrechnung elements keyed by number through the numbered global base.
 */
using ZALVOTRO.School.Untis.Abstraction;

namespace ZALVOTRO.School.Untis.Collections;

public class AnrechnungenCollection(Stundenplan plan)
    : NumberedGlobalUntisElementCollection<Anrechnung>(plan);
