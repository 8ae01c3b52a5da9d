/*
 * Kinds of lesson sequence; Keine has value 0 and is the default.
 */
namespace ZALVOTRO.School.Untis;

public enum UnterrichtsfolgenArt
{
    Keine,
    FixeFachfolge,
    GleichzeitigerUnterricht,
    Wochenfolge,
}
