/*
 * Typed collection of allowance-reason mappings keyed by string, adding no members of its own.
 */
using ZALVOTRO.School.Untis;

namespace ZALVOTRO.UntisTool.Models;

public class AnrechnungsgründeMappingCollection : MappingCollection<Anrechnungsgrund, AnrechnungsgrundMapping, string>
{
}
