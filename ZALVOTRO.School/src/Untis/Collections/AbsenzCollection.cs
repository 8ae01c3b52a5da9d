/*
 * Absences keyed by number; lookup and import come from the numbered base.
 */
using ZALVOTRO.School.Untis.Abstraction;

namespace ZALVOTRO.School.Untis.Collections;

public class AbsenzCollection(Stundenplan plan)
    : NumberedGlobalUntisElementCollection<Absenz>(plan);
