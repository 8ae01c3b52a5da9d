/*
 * Keeps the ASD session's working date in step with the timetable. Setting Date fits it to the
 * school year and selects the period for that date. Plan status messages refresh the displayed
 * date range and reset Date to the current period's start. On activation the context replays the
 * current plan status itself, so a plan loaded earlier is picked up.
 */
using CommunityToolkit.Mvvm.Messaging;
using ZALVOTRO.ComponentModel.MVVM;
using ZALVOTRO.Core;
using ZALVOTRO.School.Untis;
using ZALVOTRO.UntisTool.Messages;

namespace ZALVOTRO.UntisTool.Modul.ASD.Models;

public class ASDSessionContext : ObservableActiveRecipient, IRecipient<PlanPeriodeChangedMessage>, IRecipient<PlanStatusChangedMessage>
{
	private readonly Stundenplan stundenplan;

	private DateOnly _Date;

	public DateOnly Date
	{
		get => _Date;
		set
		{
			// Returning early on an unchanged value also skips the active check, so an inactive
			// plan only throws on a real change.
			if (_Date == value)
			{
				return;
			}
			if (!stundenplan.IsActive)
			{
				throw new InvalidOperationException("Der Stundenplan ist nicht aktiv!");
			}
			value = RangeExtensions.Force(value, stundenplan.Schuljahr);
			if (SetProperty(ref _Date, value))
			{
				// The period is reselected only when the adjusted value differs from the stored
				// one.
				stundenplan.Periode = stundenplan.Perioden.FindOrDefault(_Date);
			}
		}
	}

	public DateOnly? DisplayDateStart
	{
		get
		{
			if (!stundenplan.IsActive)
			{
				return null;
			}
			return stundenplan.Schuljahr.Start;
		}
	}

	public DateOnly? DisplayDateEnd
	{
		get
		{
			if (!stundenplan.IsActive)
			{
				return null;
			}
			return stundenplan.Schuljahr.End;
		}
	}

	public ASDSessionContext(Stundenplan stundenplan)
	{
		this.stundenplan = stundenplan;
	}

	public void Receive(PlanPeriodeChangedMessage message)
	{
	}

	/// <summary>
	/// Wie bei den Sitzungen von LBV und UntStat: wird die Sitzung erst nach dem Laden des Plans aktiv,
	/// übernimmt sie dessen Stand hier.
	/// </summary>
	protected override void OnActivated()
	{
		base.OnActivated();
		Receive(new PlanStatusChangedMessage(stundenplan, stundenplan.IsActive));
	}

	public void Receive(PlanStatusChangedMessage message)
	{
        // Both range bounds are raised before Date is set, so bindings see the new school year
        // before the date changes.
        OnPropertyChanged(nameof(DisplayDateStart));
        OnPropertyChanged(nameof(DisplayDateEnd));
        if (stundenplan.IsActive && stundenplan.Periode is not null)
        {
            Date = stundenplan.Periode.Date.Start;
        }
    }
}
