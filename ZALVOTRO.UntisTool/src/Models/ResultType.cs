/*
 * Four result severities, declared as Info, Warning, Error, Fatal.
 */
namespace ZALVOTRO.UntisTool.Models;

public enum ResultType
{
    Info,
    Warning,
    Error,
    Fatal
}
