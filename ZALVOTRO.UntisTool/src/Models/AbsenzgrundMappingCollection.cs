/*
 * Typed collection of absence-reason mappings keyed by string, adding no members of its own.
 */
using ZALVOTRO.School.Untis;

namespace ZALVOTRO.UntisTool.Models;

public sealed class AbsenzgrundMappingCollection : MappingCollection<Absenzgrund, AbsenzgrundMapping, string>
{
}
