/*
 * Builds the application's student list from the WebUntis platform students and gives each one
 * class assignments, subjects from the subject service and a personal timetable. GetStudentsAsync
 * is the loading path: it fetches the platform context and its students, derives all class
 * timetables once from the Untis plan's held lessons, and then builds each student in turn. The
 * loaded students are passed to AllStudents at the end, and GetAllStudentsAsync hands out that
 * same list. AllStudents therefore holds no loaded students until GetStudentsAsync has run.
 */
using ZALVOTRO.Collections;
using ZALVOTRO.Extensions;
using ZALVOTRO.School;
using ZALVOTRO.School.Untis;
using ZALVOTRO.School.Untis.Abstraction;
using ZALVOTRO.School.WebUntis.Platform.Components.Schemas;
using ZALVOTRO.UntisTool.Modul.WebUntis.Models;
using Student = ZALVOTRO.UntisTool.Modul.WebUntis.Models.Student;
using System.Runtime.CompilerServices;
using ClassAssignment = ZALVOTRO.UntisTool.Modul.WebUntis.Models.ClassAssignment;

namespace ZALVOTRO.UntisTool.Modul.WebUntis.Services.Factorys;

/// <summary>
/// Verwaltet das Laden und Zusammenführen von Schülerdaten (WebUntis) sowie deren Stundenpläne.
/// </summary>
public class StudentService
{
    private WebUntisService _webUntisService;

    private Stundenplan _stundenplan;

    private SubjectService _subjectService;

    /// <summary>
    /// Shared list returned by GetAllStudentsAsync; GetStudentsAsync passes each finished load to
    /// it, so callers that keep the reference see later loads.
    /// </summary>
    private readonly ObservableList<Student> AllStudents;

    /// <summary>
    /// Initialisiert eine neue Instanz des <see cref="StudentService"/>-Klasse.
    /// </summary>
    /// <param name="webUntisService">Dienst für WebUntis-Anfragen.</param>
    /// <param name="plan">Der Stundenplan (Untis-Instanz).</param>
    /// <param name="service">Der Dienst für Schülergruppen.</param>
    /// <param name="subjectService">Der Dienst für Fächer.</param>
    public StudentService(WebUntisService webUntisService, Stundenplan plan, StudentGroupService service, SubjectService subjectService)
    {
        _webUntisService = webUntisService;
        _stundenplan = plan;
        _subjectService = subjectService;

        AllStudents = new ObservableList<Student>();
    }
    /// <summary>
    /// Performs no loading and returns the same list instance on every call.
    /// </summary>
    public async Task<ObservableList<Student>> GetAllStudentsAsync()
    {
        return AllStudents;
    }

    /// <summary>
    /// Holt alle Schüler.
    /// </summary>
    /// <returns>Eine Aufzählung von Schülern.</returns>
    internal async Task<IEnumerable<Student>> GetStudentsAsync()
    {
        var context = await _webUntisService.GetPlatformContextAsync().ConfigureAwait(false);

        var webUntisStudents = await context.GetStudentsAsync().ConfigureAwait(false);

        var result = new List<Student>();

        //STUNDENPLAN KLASSEN PRO TAG . sortiert zuerst folglich die gehaltenenStunden
        var timeTablesByClass = await GetTimeTablesAsync().ConfigureAwait(false);


        // The class timetables were computed once before this loop, and each student only looks up
        // its own class in them.
        foreach (var webUntisStudent in webUntisStudents)
        {
            // isInUntis is true when the Untis plan has a student whose Key equals this WebUntis
            // short name.
            var student = new Student
            {
                Id = webUntisStudent.Id,
                UntisKey = webUntisStudent.ShortName,
                ExternKey = webUntisStudent.ExternKey,
                FirstName = webUntisStudent.ForeName,
                LastName = webUntisStudent.LastName,
                NationalId = webUntisStudent.NationalId,
                BirthDate = webUntisStudent.Birthday,
                Gender = webUntisStudent.Gender,
                Aktiv = webUntisStudent.Active,
                Properties =
                new()
                {
                    AttestationRequirement = webUntisStudent.AttestationRequirement,
                    CompulsorySchooling =  webUntisStudent.CompulsorySchooling,
                    Adult =  webUntisStudent.Adult,
                },
                LegalGuardian = null,
                SuperVisor = null,
                isInUntis = _stundenplan.Studenten.Any(u => u.Key == webUntisStudent.ShortName),
                Ignored = false
            };

            //CLASS
            student.ClassAssignments.AddRange(GetStudentClassAssigments(webUntisStudent.ClassAssignments));

            // FÄCHER
           student.Subjects.AddRange( await _subjectService.GetSubjectsForStudentAsync(student).ConfigureAwait(false));

            //STUNDENPLAN
            var classString = student.ClassAssignments.FirstOrDefault()?.ClassName;

            // Only the first class assignment picks the timetable; a student without assignments,
            // or whose class has no held lessons, gets no timetable here.
            if (classString != null)
            {
                var classTimeTable = timeTablesByClass.FirstOrDefault(t => t.Klasse == classString);

                if (classTimeTable != null)
                {
                    AssignFilteredTimeTable(student, classTimeTable.Days);
                }
            }

            result.Add(student);
        }

        // AllStudents is updated only after every student has been built, so if any awaited call
        // throws, it keeps its previous content.
        AllStudents.Assign(result);

        return result;
    }

    /// <summary>
    /// Copies each WebUntis assignment into the application's model one to one, in the same order.
    /// </summary>
    private IEnumerable<ClassAssignment> GetStudentClassAssigments(IEnumerable<ClassAssignmentWithEndDate> assignments)
    {
        var ca = new List<ClassAssignment>();

        foreach (var assignment in assignments)
        {
            var c = new ClassAssignment
            {
                ClassName = assignment.ClassName,
                EntryDate = assignment.StartDate,
                ExitDate = assignment.EndDate
            };

            ca.Add(c);
        }

        return ca;
    }


    /// <summary>
    /// Ermittelt die Stundenpläne aller Klassen aus den gehaltenen Stunden.
    /// </summary>
    /// <returns>Eine Aufzählung von <see cref="TimeTableClass"/>-Objekten.</returns>
    internal Task<IEnumerable<TimeTableClass>> GetTimeTablesAsync()
    {
        // The timetables are computed on a thread-pool thread from the plan's held lessons alone,
        // without any WebUntis request.
        return Task.Run<IEnumerable<TimeTableClass>>(() =>
        {
            // A lesson shared by several classes is placed in each class's timetable; for example,
            // a lesson for 5a and 5b yields the pairs (5a, lesson) and (5b, lesson). Grouping by
            // class and then by Position.Date gives one day per date, sorted by ascending date.
            return _stundenplan.GehalteneStunden
                .SelectMany(gruppe => gruppe)
                // Ordne jede gehaltene Stunde jeder Klasse zu, die an ihr beteiligt ist.
                .SelectMany(stunde => stunde.Klassen.Select(k => (Klasse: k, Stunde: stunde)))
                    // Gruppiere nach Klasse
                    .GroupBy(x => x.Klasse)
                    .Select(klassenGruppe => new TimeTableClass
                    {
                        Klasse = klassenGruppe.Key.Key,
                        // Innerhalb der Klasse: Gruppiere die Stunden nach Datum
                        Days = klassenGruppe
                                .Select(x => x.Stunde)
                                .GroupBy(h => h.Position.Date)
                                .OrderBy(g => g.Key)
                                .Select(g =>
                                {
                                    var day = new TimeTableDay { Datum = g.Key };
                                    foreach (var stunde in g)
                                    {
                                        var stundenIndex = stunde.Stunde - 1; // 0-basiert für das Array
                                        // Only lesson numbers 1 to 10 are kept: Stunde 3 goes to
                                        // index 2, while Stunde 0 or 11 is dropped without notice.
                                        // Lessons with the same number on the same day share one
                                        // slot list.
                                        if (stundenIndex >= 0 && stundenIndex < 10)
                                        {
                                            day.Stunden[stundenIndex].Add(stunde);
                                        }
                                    }
                                    return day;
                                })
                                .ToList()
                    })
                .ToList();
        });
    }

    /// <summary>
    /// Builds new day objects instead of editing the class days, because classmates share the same
    /// class timetable objects.
    /// </summary>
    private void AssignFilteredTimeTable(Student student, List<TimeTableDay> classTimeTable)
    {
        if (classTimeTable == null || !classTimeTable.Any())
        {
            return;
        }

        // A subject counts when its UntisKey equals the lesson's Fach.Key; lessons without a Fach
        // never match.
        var subjects = student.Subjects.ToHashSet();

        // Erstellt für jeden Tag ein neues Objekt, das nur Schüler-relevante Stunden enthält.
        var studentTimeTable = classTimeTable.Select(day => new TimeTableDay
        {
            Datum = day.Datum,
            Stunden = day.Stunden.Select(slot =>
            {
                // Suche in diesem Zeitslot nach einem einzigen Fach, das der Schüler OFFIZIELL belegt.
                var relevantStunde = slot.FirstOrDefault(stunde => stunde.Fach != null && subjects.Any(s => s.UntisKey == stunde.Fach.Key));
                // Each slot keeps at most one lesson, the first whose subject the student takes,
                // so if two taken subjects share a period, only the earlier one in the slot
                // remains. Empty slots stay in place, so the index still equals the lesson number
                // minus one.
                return relevantStunde is null ? new List<GehalteneStunde>() : new List<GehalteneStunde> { relevantStunde };
                // Wenn ein Fach gefunden wurde, behalte diese Stunde. Andernfalls leere Stunden.
            }).ToArray()
        }).ToList();

        // Replaces whatever timetable the student object had before.
        student.TimeTable = studentTimeTable;
    }

}
