/*
 * Exposes one StudentSubjectSummary read-only to the UI and forwards each figure unchanged, nulls
 * included. Every getter reads the wrapped summary afresh, and nothing here raises
 * PropertyChanged, so later changes inside the summary reach a view only when it rebinds.
 */
using CommunityToolkit.Mvvm.ComponentModel;
using ZALVOTRO.UntisTool.Modul.WebUntis.Models;

namespace ZALVOTRO.UntisTool.Modul.WebUntis.ViewModels;

public class StudentSubjectSummaryViewModel : ObservableObject
{
    private StudentSubjectSummary Summary { get; }

    public string SubjectName => Summary.Subject.Name;

    public int? TotalMinutesTeached => Summary.TotalMinutesTeached;
    public int? TotalLessonsTeached => Summary.TotalLessonsTeached;
    public int? TotalAbsenceTimeMinutes => Summary.TotalAbsenceTimeMinutes;
    public int? TotalAbsenceLessons => Summary.TotalAbsenceTimeLessons;
    public double? PercentageAbsenceLessons => Summary.PercentageAbsenceLessons;
    public int? DelayCount => Summary.DelayCount;


    /// <summary>
    /// The summary is not null-checked; with a null summary every property throws when read, and
    /// SubjectName also needs a non-null Subject.
    /// </summary>
    public StudentSubjectSummaryViewModel(StudentSubjectSummary summary)
    {
        Summary = summary;
    }
}
