/*
 * Immutable record pairing a severity and title with an optional message.
 */
using ZALVOTRO.UntisTool.Models;

namespace ZALVOTRO.UntisTool.Modul.UntStat.Models;

public sealed record UntStatNotice(ResultType Severity, string Title, string? Message = null);
