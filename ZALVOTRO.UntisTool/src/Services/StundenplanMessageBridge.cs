/*
 * Forwards the plan's activity and period events to the application messenger. When built with a
 * synchronization context, such as a UI thread's, it posts each send to that context. Otherwise it
 * sends on whatever thread raised the event. Dispose detaches both handlers from the plan.
 */
using CommunityToolkit.Mvvm.Messaging;
using ZALVOTRO.School.Untis;
using ZALVOTRO.School.Untis.Events;
using ZALVOTRO.UntisTool.Messages;

namespace ZALVOTRO.UntisTool.Services;

public sealed class StundenplanMessageBridge : IDisposable
{
    private readonly Stundenplan _stundenplan;
    /// <summary>
    /// Captured once in the constructor, so the thread that creates the bridge decides where
    /// messages are delivered.
    /// </summary>
    private readonly SynchronizationContext _syncContext;

    public StundenplanMessageBridge(Stundenplan stundenplan)
    {
        _stundenplan = stundenplan;
        _syncContext = SynchronizationContext.Current;

        _stundenplan.IsActiveChanged += Stundenplan_IsActiveChanged;
        _stundenplan.PeriodeChanged += Stundenplan_PeriodeChanged;
    }

    private void Stundenplan_IsActiveChanged(object? sender, PlanIsActiveChangedEventArgs e)
    {
        // IsActive is read when the event fires, so a posted message carries that value even if
        // the plan changes before delivery.
        this.SendThreadSafe(new PlanStatusChangedMessage(_stundenplan, _stundenplan.IsActive));
    }

    private void Stundenplan_PeriodeChanged(object? sender, PlanPeriodeChangedEventArgs e)
    {
        this.SendThreadSafe(new PlanPeriodeChangedMessage(e.Plan, e.OldPeriode, e.NewPeriode));
    }

    private void SendThreadSafe<T>(T message) where T : class
    {
        if (_syncContext == null)
        {
            WeakReferenceMessenger.Default.Send(message);
            return;
        }

        // Post returns at once, so receivers run later on the captured context, not inside the
        // plan's event.
        _syncContext.Post(_ => WeakReferenceMessenger.Default.Send(message), null);
    }

    public void Dispose()
    {
        _stundenplan.PeriodeChanged -= Stundenplan_PeriodeChanged;
        _stundenplan.IsActiveChanged -= Stundenplan_IsActiveChanged;
    }
}
