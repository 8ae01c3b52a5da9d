/*
 * Enumerates five group kinds; an unset GroupType value defaults to All.
 */
namespace ZALVOTRO.UntisTool.Modul.WebUntis.Models;

public enum GroupType
{
    All,
    Class,
    ClassLevel,
    Course,
    Custom,
}
