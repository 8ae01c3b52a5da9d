/*
 * Message records about a Stundenplan: its active status, a period change with old and new
 * Periode, and two signals without data.
 */
using ZALVOTRO.School.Untis;

namespace ZALVOTRO.UntisTool.Messages;
public record PlanStatusChangedMessage(Stundenplan Stundenplan, bool IsActive);
public record PlanPeriodeChangedMessage(Stundenplan Plan, Periode? OldPeriode, Periode? NewPeriode);
public sealed record NavigateToShellMessage();
public record RequestReNewMappingMessage;
