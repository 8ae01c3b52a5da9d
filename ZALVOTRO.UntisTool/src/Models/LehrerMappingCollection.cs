/*
 * Collection of teacher mappings keyed by string, built on the generic mapping collection.
 */
using ZALVOTRO.School.Untis;

namespace ZALVOTRO.UntisTool.Models;

public class LehrerMappingCollection : MappingCollection<Lehrer, LehrerMapping, string>
{
}
