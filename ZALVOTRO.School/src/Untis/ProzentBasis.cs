/*
 * Two bases a percentage can refer to: Unterricht or Jahressoll.
 */
namespace ZALVOTRO.School.Untis;

public enum ProzentBasis
{
    Unterricht, Jahressoll
}
