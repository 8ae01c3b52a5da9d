/*
 * Kinds of time-grid hour; Empty has value 0 and is the default.
 */
namespace ZALVOTRO.School.Untis;

public enum ZeitrasterStundenType
{
    Empty,
    AM,
    PM,
}
