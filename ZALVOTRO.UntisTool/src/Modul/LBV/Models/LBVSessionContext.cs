/*
 * Keeps the selectable start month and month count for a session over the active `Stundenplan`'s
 * `Schuljahr`. Both lists are refilled on activation and whenever a `PlanStatusChangedMessage`
 * arrives. Choosing a `StartMonat` recomputes the allowed counts and, when the plan is active,
 * sets the plan's `Periode` from that month's first Monday. A `PlanPeriodeChangedMessage` is
 * received but changes nothing.
 */
using System.Collections.ObjectModel;
using CommunityToolkit.Mvvm.ComponentModel;
using CommunityToolkit.Mvvm.Messaging;
using Microsoft.Extensions.Logging;
using ZALVOTRO.ComponentModel.MVVM;
using ZALVOTRO.Core;
using ZALVOTRO.Extensions.Logging;
using ZALVOTRO.School.Untis;
using ZALVOTRO.UntisTool.Messages;

namespace ZALVOTRO.UntisTool.Modul.LBV.Models;

public partial class LBVSessionContext 
    : ObservableActiveRecipient
      , IRecipient<PlanStatusChangedMessage> 
      , IRecipient<PlanPeriodeChangedMessage> 
{
    private Stundenplan _stundenplan;
    private ILogger<LBVSessionContext> _logger;

    public LBVSessionContext(Stundenplan stundenplan, ILogger<LBVSessionContext> logger)
    {
        _stundenplan = stundenplan;
        _logger = logger;
        AnzahlMonateSource = [];
        StartMonatSource = [];
    }

    protected override void OnActivated()
    {
        _logger.LogMethod(LogLevel.Debug);
        base.OnActivated();
        // Fills the selections on activation so they exist before any plan message arrives.
        UpdateStartMonat();
    }
    
    public void Receive(PlanStatusChangedMessage message)
    {
        UpdateStartMonat();
    }

    public void Receive(PlanPeriodeChangedMessage message)
    {
    }

    [ObservableProperty]
    public partial int AnzahlMonate { get; set; }

    [ObservableProperty]
    public partial ObservableCollection<int> AnzahlMonateSource { get; private set; }

    [ObservableProperty]
    public partial MonthYear StartMonat { get; set; }

    [ObservableProperty]
    public partial ObservableCollection<MonthYear> StartMonatSource { get; private set; }

    partial void OnStartMonatChanged(MonthYear value)
    {
        UpdateAnzahlMonate();
        // An inactive plan offers no `Schuljahr` or `Perioden` to consult, so the `Periode` is
        // left alone.
        if(!_stundenplan.IsActive) return;
        var start = value.FirstMonday.Force(_stundenplan.Schuljahr);
        // Falls back to the first period when none is found for the start date.
        _stundenplan.Periode = _stundenplan.Perioden.FindOrDefault(start) ?? 
                               _stundenplan.Perioden.First();
    }

    private void UpdateStartMonat()
    {
        _logger.LogMethod();
        if (_stundenplan.IsActive)
        {
            var start = (MonthYear)_stundenplan.Schuljahr.Start;
            var end = (MonthYear)_stundenplan.Schuljahr.End;
            // Offers every month of the `Schuljahr` from its start month to its end month.
            StartMonatSource = new(new Range<MonthYear>(start, end).Months());
            StartMonat = StartMonatSource.First();
        }
        else
        {
            StartMonatSource = [];
            StartMonat = MonthYear.Empty;
        } 
        // Called explicitly because assigning an unchanged `StartMonat` does not run
        // `OnStartMonatChanged`.
        UpdateAnzahlMonate();
    }

    private void UpdateAnzahlMonate()
    {
        _logger.LogMethod();
        if (StartMonat.IsEmpty)
        {
            AnzahlMonateSource = new(Enumerable.Empty<int>());
            AnzahlMonate = 0;
        }
        else
        {
            // The count is capped at 6. Example: if `MonthBetween` yields 3, then `anz` = min(3+1,
            // 6) = 4. If it yields 9, then `anz` = 6.
            var anz = Math.Min(((DateOnly)StartMonat).MonthBetween(_stundenplan.Schuljahr.End) + 1, 6);
            AnzahlMonateSource = new(Enumerable.Range(1, anz));
            
            // A previous choice is kept if it still fits, otherwise it is clamped. A count of 0
            // takes the maximum. Example: 5 with `anz` 4 becomes 4.
            AnzahlMonate = AnzahlMonate == 0 ? anz : Math.Min(AnzahlMonate, anz);
        }
        // Raises the change even when the value is unchanged, so bindings re-read it against the
        // replaced source list.
        OnPropertyChanged(nameof(AnzahlMonate));
    }
}
