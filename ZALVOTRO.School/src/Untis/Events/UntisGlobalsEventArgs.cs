/*
 * Event argument types for plan notifications. Each one carries the plan, which the PlanEventArgs
 * constructor checks for null. The subclasses add either the new active state or the old and new
 * period, all fixed at construction.
 */
using ZALVOTRO;

namespace ZALVOTRO.School.Untis.Events
{
    public class PlanEventArgs
        : EventArgs
    {
        public PlanEventArgs(Stundenplan plan) => Plan = plan ?? throw new ArgumentNullException(nameof(plan));

        public Stundenplan Plan { get; }
    }

    public class PlanIsActiveChangedEventArgs(bool isActive, Stundenplan plan)
        : PlanEventArgs(plan)
    {
        public bool IsActive { get; } = isActive;
    }

    public class PlanPeriodeChangedEventArgs(Periode oldPeriode, Periode newPeriode, Stundenplan plan)
        : PlanEventArgs(plan)
    {
        public Periode OldPeriode { get; } = oldPeriode;
        public Periode NewPeriode { get; } = newPeriode;
    }
}
