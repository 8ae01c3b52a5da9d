using CommunityToolkit.Mvvm.ComponentModel;
using ZALVOTRO.UntisTool.Modul.WebUntis.Models;
using ZALVOTRO.UntisTool.Modul.WebUntis.Models.Rules;
using ZALVOTRO.UntisTool.Modul.WebUntis.Services.Factorys;

namespace ZALVOTRO.UntisTool.Modul.WebUntis.ViewModels;

/// <summary>
/// ViewModel, um eine einzelne Absenz im UI anzuzeigen.
/// Bildet alle Informationen aus der <see cref="EvaluatedAbsence"/> ab
/// und bietet aufbereitete Getter sowohl für Textwerte als auch für Aufzählungen.
/// </summary>
public class EvaluatedAbsenceViewModel : ObservableObject
{
    ///<summary>
    /// Die zugrundeliegende Absenz.
    ///</summary>
    public EvaluatedAbsence _absence;

    /// <summary>
    /// These members pass straight through to the model and raise no change notification of their
    /// own; SyncFromModel refreshes only HasWarning.
    /// </summary>
    public int AbsenceTimeMinutes => _absence.AbsenceTimeMinutes;
    public int AbsenceTimeRelevantMinutes => _absence.AbsenceTimeRelevantMinutes;
    public int AbsenceTimeRelevantLessons => _absence.AbsenceTimeRelevantLessons;

    /// <summary>Textdarstellung des Absenztyps.</summary>
    public string Type =>
        _absence._absence.Type switch
        {
            AbsenceType.Delay => "Verspätung",
            AbsenceType.Absence => "Fehlstunde",
            _ => "Unbekannt",
        };

    /// <summary>Enum-Wert des Absenzstatus.</summary>
    public AbsenceStatus StatusEnum => _absence._absence.Status;

    /// <summary>Textuelle Darstellung der Rechtfertigung.</summary>
    public string Status =>
        _absence._absence.Status switch
        {
            AbsenceStatus.Offen => "Offen",
            AbsenceStatus.Entschuldigt => "Entschuldigt",
            AbsenceStatus.Unentschuldigt => "Unentschuldigt",
            _ => "Unbekannt",
        };

    /// <summary>Kennzeichnung für Absenzen mit Warnung.</summary>
    public bool HasWarning => _absence.HasWarning;

    // Hilfsproperties für Referenztypen
    public string? Subject => _absence?.Subject?.ToString();

    /// <summary>
    /// Start and End are read live from the model on every access.
    /// </summary>
    public DateTime Start => _absence.Start;
    public DateTime End => _absence.End;

    public IEnumerable<Models.Subject> Subjects { get; }
    public IEnumerable<Models.Student> Students { get; }
    public IEnumerable<Models.SubjectGroup> SubjectGroups { get; }
    /// <summary>
    /// Rebuilt from AppliedRules in the constructor and in SyncFromModel, so entries added by hand
    /// are lost on the next sync.
    /// </summary>
    public ZALVOTRO.Collections.ObservableList<RuleViewModel> rules { get; set; } = new ZALVOTRO.Collections.ObservableList<RuleViewModel>();

    /// <summary>
    /// Erstellt ein neues ViewModel für eine <see cref="EvaluatedAbsence"/>.
    /// </summary>
    /// <param name="absence">Die anzuzeigende Absenz.</param>
    public EvaluatedAbsenceViewModel(
        EvaluatedAbsence absence,
        IEnumerable<Subject> subjects,
        IEnumerable<Student> students,
        IEnumerable<SubjectGroup> subjectGroups
    )
    {
        // The collections are kept so SyncFromModel can build RuleViewModels with the same lookup
        // data as the constructor.
        _absence = absence;
        Subjects = subjects;
        Students = students;
        SubjectGroups = subjectGroups;

        // One RuleViewModel per applied rule, in the model's order.
        foreach (ConfigurableRule rule in absence.AppliedRules)
        {
            rules.Add(new RuleViewModel(rule, subjects, students, SubjectGroups));
        }
    }

    /// <summary>
    /// Call after the model's rules change; clearing first keeps rules from being duplicated.
    /// </summary>
    public void SyncFromModel()
    {
        rules.Clear();
        foreach (ConfigurableRule rule in _absence.AppliedRules)
            rules.Add(new RuleViewModel(rule, Subjects, Students, SubjectGroups));
        // Other properties such as Start, End or the minute counts get no notification here.
        OnPropertyChanged(nameof(HasWarning));
    }
}
