/*
 * Lehrer elements keyed by name, with per-period activity from the named periodic base.
 */
using ZALVOTRO.School.Untis.Abstraction;

namespace ZALVOTRO.School.Untis.Collections;

public class LehrerCollection(Stundenplan plan)
    : NamedPeriodicUntisElementCollection<Lehrer>(plan);
