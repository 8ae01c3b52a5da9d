namespace ZALVOTRO.UntisTool.Modul.WebUntis.Models.Rules;

/// <summary>
/// Beschreibt wie die Bedingungen miteinander verknüpft werden
/// </summary>
public enum LogicalOperator
{
    /// <summary>
    /// AND is zero, so an unset operator links conditions with AND.
    /// </summary>
    AND,
    OR
}
