/*
 * Base for plan windows that forwards period-change messages to the overridable OnPeriodeChanged
 * and raises CloseRequested on plan-status messages unless ClosesOnPlanChange is false.
 */
using CommunityToolkit.Mvvm.ComponentModel;
using CommunityToolkit.Mvvm.Messaging;

using ZALVOTRO.UntisTool.Messages;

namespace ZALVOTRO.UntisTool.Modul.Untis.ViewModels;


public abstract class UntisPlanWindowViewModel
	: ObservableRecipient,
		IRecipient<PlanPeriodeChangedMessage>,
		IRecipient<PlanStatusChangedMessage>
{
	public bool ClosesOnPlanChange { get; set; } = true;

	protected UntisPlanWindowViewModel()
	{
		// Activating the recipient registers its message handlers; without this no message
		// arrives.
		IsActive = true;
	}

	public event EventHandler? CloseRequested;

	public void Receive(PlanPeriodeChangedMessage message)
	{
		OnPeriodeChanged();
	}

	public void Receive(PlanStatusChangedMessage message)
	{
		if (ClosesOnPlanChange)
		{
			CloseRequested?.Invoke(this, EventArgs.Empty);
		}
	}

	protected virtual void OnPeriodeChanged()
	{

	}
}
