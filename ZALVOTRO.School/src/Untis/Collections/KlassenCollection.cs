/*
 * Klasse elements keyed by name through the named periodic base, with EnumerableConverter as the
 * type converter.
 */
using ZALVOTRO.ComponentModel;
using ZALVOTRO.School.Untis.Abstraction;
using System.ComponentModel;

namespace ZALVOTRO.School.Untis.Collections;

[TypeConverter(typeof(EnumerableConverter))]
public class KlassenCollection(Stundenplan plan)
    : NamedPeriodicUntisElementCollection<Klasse>(plan);
