/*
 * StundentafelElement items held in the custom element collection base for one plan.
 */
using ZALVOTRO.School.Untis.Abstraction;

namespace ZALVOTRO.School.Untis.Collections;

public class StundentafelElementCollection(Stundenplan plan)
    : CustomUntisElementCollection<StundentafelElement>(plan);
