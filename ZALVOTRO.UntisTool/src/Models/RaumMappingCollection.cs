/*
 * Mapping collection for Raum elements and RaumMapping entries keyed by string.
 */
namespace ZALVOTRO.UntisTool.Models;

public class RaumMappingCollection : MappingCollection<ZALVOTRO.School.Untis.Raum, RaumMapping, string>
{

}
