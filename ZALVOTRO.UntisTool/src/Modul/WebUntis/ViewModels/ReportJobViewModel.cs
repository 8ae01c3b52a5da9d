/*
 * Holds the bindable state of one report job: display texts for title, rule summary, interval,
 * format and next run, an editing flag, and two trigger switches, each paired with a numeric
 * threshold. The CommunityToolkit generator implements each partial property so that assigning a
 * new value raises a change notification.
 */
using System.Diagnostics.CodeAnalysis;
using CommunityToolkit.Mvvm.ComponentModel;

namespace ZALVOTRO.UntisTool.Modul.WebUntis.ViewModels;

public partial class ReportJobViewModel : ObservableObject
{
    [ObservableProperty]
    public partial string Title { get; set; }
    
    [ObservableProperty]
    public partial string RulesSummary { get; set; }
    
    [ObservableProperty]
    public partial string Interval { get; set; }
    
    [ObservableProperty]
    public partial string Format { get; set; }
    
    [ObservableProperty]
    public partial string NextRun { get; set; }

    [ObservableProperty]
    public partial bool IsEditing { get; set; } 
    
    [ObservableProperty]
    public partial bool TriggerOnWarnings { get; set; } 
    
    [ObservableProperty]
    public partial int WarningThreshold { get; set; } = 10;
    
    [ObservableProperty]
    public partial bool TriggerOnUnexcused { get; set; } 
    
    [ObservableProperty]
    public partial int UnexcusedThreshold { get; set; } = 5;

    /// <summary>
    /// Each instance gets its own fixed list of four format names; Format is a plain string that
    /// this class never checks against the list.
    /// </summary>
    public List<string> AvailableFormats { get; } =
    [
        "Excel",
        "PDF",
        "Schild-NRW",
        "Bezirksregierung"
    ];
}
