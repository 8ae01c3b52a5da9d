/*
 * Keeps the list of report jobs and switches the view between list and editor. Commands generated
 * from the private methods change the list and two shared states: SelectedReport names the job
 * being edited, and IsEditMode tells the view to show the editor. Each entry's own IsEditing flag
 * is set together with IsEditMode, so the two should be changed as a pair. The constructor fills
 * the list with three fixed jobs.
 */
using System.Collections.ObjectModel;
using CommunityToolkit.Mvvm.ComponentModel;
using CommunityToolkit.Mvvm.Input;

namespace ZALVOTRO.UntisTool.Modul.WebUntis.ViewModels;

/// <summary>
/// ViewModel für die Berichtskonfiguration (ReportJobs).
/// </summary>
public partial class WebUntisReportsViewModel : ObservableObject
{
    /// <summary>
    /// Liste aller vorhandenen ReportJobs.
    /// </summary>
    public ObservableCollection<ReportJobViewModel> ReportJobs { get; } = new ObservableCollection<ReportJobViewModel>();

    /// <summary>
    /// Aktuell im UI ausgewählter Report zum Bearbeiten.
    /// </summary>
    [ObservableProperty]
    private ReportJobViewModel? _selectedReport;

    /// <summary>
    /// Gibt an, ob gerade ein Report-Job bearbeitet wird (UI-Swap).
    /// </summary>
    [ObservableProperty]
    private bool _isEditMode;

    public WebUntisReportsViewModel()
    {
        LoadMockData();
    }

    private void LoadMockData()
    {
        // Simulation: Datenbank/Service hat diese Jobs geladen
        ReportJobs.Add(new ReportJobViewModel
        {
            Title = "Wochenreport offene Stunden",
            Interval = "Wöchentlich",
            Format = "PDF",
            NextRun = "25.05.2026",
            RulesSummary = "Fehlzeiten Basis, Attest-Regel"
        });

        ReportJobs.Add(new ReportJobViewModel
        {
            Title = "Warnungen",
            Interval = "Event-basiert",
            Format = "Excel",
            NextRun = "Sofort bei Trigger",
            RulesSummary = "Kritische Fehlstunden"
        });

        ReportJobs.Add(new ReportJobViewModel
        {
            Title = "SchiLD-Export",
            Interval = "Event-basiert",
            Format = "SchiLD",
            NextRun = "Monatlich",
            RulesSummary = "Fehlzeiten Basis"
        });
    }

    [RelayCommand]
    private void AddReport()
    {
        var newReport = new ReportJobViewModel
        {
            Title = "Neuer Bericht",
            Interval = "Manuell",
            Format = "Excel",
            IsEditing = true
        };
        ReportJobs.Add(newReport);
        SelectedReport = newReport;
        IsEditMode = true;
    }

    [RelayCommand]
    private void EditReport(ReportJobViewModel? report)
    {
        if (report is null)
            return;

        SelectedReport = report;
        SelectedReport.IsEditing = true;
        IsEditMode = true;
    }

    [RelayCommand]
    private void SaveReport()
    {
        // With nothing selected, the editor is still closed.
        if (SelectedReport is not null)
        {
            SelectedReport.IsEditing = false;
        }
        IsEditMode = false;
    }
    
    [RelayCommand]
    private void CancelEdit()
    {
        IsEditMode = false;
        if (SelectedReport is not null)
        {
            SelectedReport.IsEditing = false;
        }
    }

    [RelayCommand]
    private void DeleteReport(ReportJobViewModel? report)
    {
        if (report is not null)
        {
            ReportJobs.Remove(report);
        }
    }
}
