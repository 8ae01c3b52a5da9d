/*
 * Enumerates four exam kinds; an unset ExamType value defaults to Written.
 */
namespace ZALVOTRO.UntisTool.Modul.WebUntis.Models;

public enum ExamType
{
    Written,
    Oral,
    Practical,
    Other
}
