/*
 * Wraps a ReportRecipientSettings model in bindable form for four recipient groups (student, legal
 * guardians, teachers, companies), each with e-mail addresses and a notification level. The
 * student has a single address and the other groups have editable lists. The model constructor
 * copies the values once, and later edits stay in this view model because nothing here writes them
 * back.
 */
using System.Collections.ObjectModel;
using System.Diagnostics.CodeAnalysis;
using CommunityToolkit.Mvvm.ComponentModel;
using ZALVOTRO.UntisTool.Modul.WebUntis.Models;

namespace ZALVOTRO.UntisTool.Modul.WebUntis.ViewModels;

public partial class ReportRecipientSettingsViewModel : ObservableObject
{
    /// <summary>
    /// Leaves StudentEmail unset and every address list empty, and each notification level stays at
    /// the enum's zero value.
    /// </summary>
    public ReportRecipientSettingsViewModel()
    {
    }

    public ReportRecipientSettingsViewModel(ReportRecipientSettings model)
    {
        StudentEmail = model.StudentEmail;
        // Items are appended one at a time because the collections are get-only, so the same
        // instances that bindings hold are filled in place.
        foreach (var email in model.LegalGuardianEmails) LegalGuardianEmails.Add(email);
        foreach (var email in model.TeacherEmails) TeacherEmails.Add(email);
        foreach (var email in model.CompanyEmails) CompanyEmails.Add(email);
        StudentNotification = model.StudentNotification;
        LegalGuardianNotification = model.LegalGuardianNotification;
        TeacherNotification = model.TeacherNotification;
        CompanyNotification = model.CompanyNotification;
    }

    [ObservableProperty]
    public partial string StudentEmail { get; set; }

    public ObservableCollection<string> LegalGuardianEmails { get; } = new();

    public ObservableCollection<string> TeacherEmails { get; } = new();

    public ObservableCollection<string> CompanyEmails { get; } = new();

    /// <summary>
    /// Recomputed on each read, this lists every NotificationLevel value sorted by underlying
    /// value, as the choice source for the four level properties.
    /// </summary>
    public IEnumerable<NotificationLevel> NotificationLevels =>
        Enum.GetValues(typeof(NotificationLevel)).Cast<NotificationLevel>();

    [ObservableProperty]
    public partial NotificationLevel StudentNotification { get; set; }

    [ObservableProperty]
    public partial NotificationLevel LegalGuardianNotification { get; set; }

    [ObservableProperty]
    public partial NotificationLevel TeacherNotification { get; set; }

    [ObservableProperty]
    public partial NotificationLevel CompanyNotification { get; set; }
}
