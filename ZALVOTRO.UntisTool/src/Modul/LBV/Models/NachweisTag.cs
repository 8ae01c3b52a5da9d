/*
 * Positional record of one day's actual, target and lost hours, with the day of month and a
 * weekend flag derived from Datum.
 */
namespace ZALVOTRO.UntisTool.Modul.LBV.Models;

public sealed record NachweisTag(DateOnly Datum, double IstStunden, double SollStunden, double AusfallStunden)
{
  public int Tag => Datum.Day;
  public bool IsWochenende => Datum.DayOfWeek is DayOfWeek.Sunday or DayOfWeek.Saturday;
} // NachweisTag
