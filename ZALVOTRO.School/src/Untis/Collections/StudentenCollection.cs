/*
 * Student elements keyed by name through the named global base.
 */
using ZALVOTRO.School.Untis.Abstraction;

namespace ZALVOTRO.School.Untis.Collections;

public class StudentenCollection(Stundenplan plan)
    : NamedGlobalUntisElementCollection<Student>(plan);
