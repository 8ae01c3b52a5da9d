/*
 * Bundles the mappings, timetable, exam lookup, absence-to-event table and counting flags into one
 * object. Every member is init-only, and the required ones must be supplied at construction, so no
 * property can be reassigned afterwards.
 */
using ZALVOTRO.School;
using ZALVOTRO.School.Untis;
using ZALVOTRO.School.Untis.Abstraction;
using ZALVOTRO.UntisTool.Models;

using System.Linq;

namespace ZALVOTRO.UntisTool.Modul.LBV.Models;

public sealed class MehrarbeitOptions
{
  public required AbsenzgrundMappingCollection AbsenzgründeMappings { get; init; }
  public required FachMappingCollection FächerMappings { get; init; }
  public required KlausurMappingCollection KlausurenMappings { get; init; }
  public required Stundenplan Stundenplan { get; init; }

  public bool IsFreisetzungZähltWert { get; init; }
  public bool IncludeBetreuung { get; init; }
  public bool StattvertretungZaehltDifferenz { get; init; }
  /// <summary>
  /// An ILookup can hold several Klausur entries for one slot, and a missing key yields an empty
  /// sequence rather than an exception.
  /// </summary>
  public required ILookup<DateAndHour, Klausur> KlausurLookup { get; init; }
  public required Dictionary<CustomAbsenz, Veranstaltung> AbsenzZurVeranstaltung { get; init; }
} // class MehrarbeitOptions
