using System.ComponentModel.DataAnnotations;
using System.Linq;
using System.Threading.Tasks;
using CommunityToolkit.Mvvm.ComponentModel;
using CommunityToolkit.Mvvm.Input;
using ZALVOTRO.UntisTool.Modul.WebUntis.Models;
using ZALVOTRO.UntisTool.Modul.WebUntis.Models.Rules;
using ZALVOTRO.UntisTool.Modul.WebUntis.Services;
using ZALVOTRO.UntisTool.Modul.WebUntis.Services.Factorys;

namespace ZALVOTRO.UntisTool.Modul.WebUntis.ViewModels;

/// <summary>
/// ViewModel, um einen Konflikt zwischen einer Absenz und einer Klausur im UI anzuzeigen.
/// Bildet alle Informationen aus einem <see cref="ExamConflict"/>-Objekt ab.
/// </summary>
public partial class ExamConflictViewModel : ObservableObject
{
    /// <summary>
    /// Set once in the constructor; every display property reads it live, so changes to the
    /// conflict show only when the binding re-reads.
    /// </summary>
    private ExamConflict Conflict { get; }

    /// <summary>
    /// Findet das Datum für Nachschreiber.
    /// </summary>
    [RelayCommand]
    public async Task CheckForNachschreibeKlausurDatum()
    {
    }

    /// <summary>
    /// Meldet den Konflikt dem Lehrer.
    /// </summary>
    [RelayCommand]
    public async Task Melden()
    {
    }

    /// <summary>
    /// Datum der Klausur.
    /// </summary>
    public DateOnly Date => Conflict.Exam.Date;

    /// <summary>
    /// Name der Klausur.
    /// </summary>
    public string ExamName => Conflict.Exam.Name;

    /// <summary>
    /// Gibt einen Flag zurück, der angibt ob der Klausur Schüler zugeordnet sind.
    /// </summary>
    public bool IsGuaranteedConflict => Conflict.Exam.Students.Count > 0;

    #region Teacher

    /// <summary>
    /// Lehrer der Klausur.
    /// </summary>
    public string Teacher => Conflict.Exam.Teacher.First()!.ToString();





    #endregion

    #region Subjects
    /// <summary>
    /// Liste der Fächer der Klausur.
    /// </summary>
    public string Subjects =>
        string.Join(" | ", Conflict.Exam.Subjects.Select(s => s.ToString()));
    #endregion

    #region Conflict

    /// <summary>
    /// Textuelle Darstellung des Absenztyps.
    /// </summary>
    public string Type =>
        Conflict.Absence.Type switch
        {
            AbsenceType.Delay => "Verspätung",
            AbsenceType.Absence => "Fehlstunde",
            _ => "Unbekannt",
        };

    /// <summary>
    /// Textuelle Darstellung des Rechtfertigungssstatus.
    /// </summary>
    public string Status =>
        Conflict.Absence.Status switch
        {
            AbsenceStatus.Offen => "Offen",
            AbsenceStatus.Entschuldigt => "Entschuldigt",
            AbsenceStatus.Unentschuldigt => "Unentschuldigt",
            _ => "Unbekannt",
        };

    /// <summary>
    /// Rechtfertigungsstatus der Absenz als Enum.
    /// </summary>
    public AbsenceStatus AbsenceStatus => Conflict.Absence.Status;
    #endregion

    /// <summary>
    /// Initialisiert das <see cref="ExamConflictViewModel"/> mit einem
    /// <see cref="ExamConflict"/>-Objekt.
    /// </summary>
    /// <param name="conflict">Der anzuzeigende Konflikt.</param>
    public ExamConflictViewModel(ExamConflict conflict)
    {
        // The conflict is not null-checked; a null value fails on the first property access.
        Conflict = conflict;
    }


}
