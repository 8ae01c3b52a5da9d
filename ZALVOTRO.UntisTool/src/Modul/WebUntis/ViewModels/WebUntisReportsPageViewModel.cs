/*
 * Supplies a fixed list of three report jobs for display, built anew for each instance.
 */
using System.Collections.ObjectModel;
using CommunityToolkit.Mvvm.ComponentModel;
using CommunityToolkit.Mvvm.Input;

namespace ZALVOTRO.UntisTool.Modul.WebUntis.ViewModels;

internal partial class WebUntisReportsPageViewModel : ObservableObject
{
    /// <summary>
    /// Entries are plain ReportJobMock objects, so changing their fields later does not update
    /// bound views; adding or removing entries does, and replacing the whole collection raises no
    /// notification.
    /// </summary>
    public ObservableCollection<ReportJobMock> ActiveReportJobs { get; set; } = new()
    {
        new ReportJobMock { Title = "Wöchentlicher Verspätungen", RulesSummary = "Fehlzeiten, Verspätungen", Interval = "Wöchentlich", Format = "Excel", NextRun = "Montag, 08:00" },
        new ReportJobMock { Title = "Kritische Warnungen (Trigger)", RulesSummary = "Unentschuldigt > 10h", Interval = "Event-basiert", Format = "PDF", NextRun = "Sofort bei Trigger" },
        new ReportJobMock { Title = "Monatlicher Report SchiLD", RulesSummary = "Alle Fehlzeiten", Interval = "Monatlich", Format = "SchiLD.", NextRun = "01.06.2026" }
    };
}
