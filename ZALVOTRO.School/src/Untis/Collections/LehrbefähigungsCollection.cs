/*
 * Lehrbefähigung elements held in the custom element collection base for one plan.
 */
using ZALVOTRO.School.Untis.Abstraction;

namespace ZALVOTRO.School.Untis.Collections;

public class LehrbefähigungsCollection(Stundenplan plan)
    : CustomUntisElementCollection<Lehrbefähigung>(plan);
