using ZALVOTRO.UntisTool.Models;

namespace ZALVOTRO.UntisTool.Modul.UntStat.Models;

/// <summary>
/// Immutable problem entry: severity, category and an optional Hinweis text.
/// </summary>
public sealed record UntStatProblem(ResultType Severity, string Category, string? Hinweis = null);
