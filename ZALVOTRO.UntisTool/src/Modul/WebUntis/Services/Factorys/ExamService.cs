/*
 * Builds Exam models from the active exams in the timetable, resolving each exam's subjects,
 * students and classes against the models loaded by the subject, student and group services, and
 * creating teachers directly from the timetable data. Exams are processed one after another, and
 * each exam loads the subject and student lists again through its services.
 */
using ZALVOTRO.Collections;
using ZALVOTRO.School.Untis;
using ZALVOTRO.UntisTool.Modul.WebUntis.Models;
using Student = ZALVOTRO.UntisTool.Modul.WebUntis.Models.Student;

namespace ZALVOTRO.UntisTool.Modul.WebUntis.Services.Factorys;

public class ExamService
{
    private readonly Stundenplan _plan;
    private readonly SubjectService _subjectService;
    private readonly StudentService _studentService;
    private readonly StudentGroupService _studentGroupService;

    public ExamService(Stundenplan plan, SubjectService subjectService, StudentService studentService, StudentGroupService studentGroupService)
    {
        _plan = plan;
        _subjectService = subjectService;
        _studentService = studentService;
        _studentGroupService = studentGroupService;
    }

    public async Task<IEnumerable<Exam>> GetAllExamsAsync()
    {
        var result = new List<Exam>();

        // Inactive exams are dropped here and never appear in the result.
        var klausuren = _plan.Klausuren.Where(k => k.IsActive);

        foreach (var klausur in klausuren)
        {
            var subjects = await ParseSubjects(klausur.Kurse).ConfigureAwait(false);
            var students = await ParseStudents(klausur.Studenten).ConfigureAwait(false);
            var groups = await ParseGroups(klausur.Klassen).ConfigureAwait(false);

            // A null exam text becomes the fixed description "keine Klausurbeschreibung".
            var exam = new Exam
            {
                Name = klausur.Name,
                Description = klausur.Text ?? "keine Klausurbeschreibung",
                Date = klausur.Datum,
                Range = klausur.Time

            };

            exam.Subjects.AddRange(subjects);
            exam.Students.AddRange(students);
            exam.Groups.AddRange(groups);
            exam.Teacher.AddRange(GetTeacher(klausur.Lehrer));

            result.Add(exam);
        }
        return result;
    }


    /// <summary>
    /// Matches each exam subject to a loaded Subject by UntisKey, keeping the exam's order; a
    /// subject listed twice is added twice.
    /// </summary>
    private async Task<IEnumerable<Subject>> ParseSubjects(IEnumerable<Fach> klausurfächer)
    {
        var result = new List<Subject>();
        var allSubjects = await _subjectService.GetAllSubjectsAsync().ConfigureAwait(false);
        foreach (var fach in klausurfächer)
        {
            var subject = allSubjects.FirstOrDefault(s => s.UntisKey == fach.Key);

            result.Add(subject);
        }

        return result;
    }

    private async Task<IEnumerable<Student>> ParseStudents(IEnumerable<ZALVOTRO.School.Untis.Student> untisStudent)
    {
        var result = new List<Student>();
        // A null or empty student list returns at once without asking the student service to load
        // anything.
        if (untisStudent is null || untisStudent.Count() == 0)
            return result;

        var loadedStudents = await _studentService.GetStudentsAsync().ConfigureAwait(false);

        foreach (var us in untisStudent)
        {

            // Students are matched on UntisKey against the timetable key and added in the exam's
            // order.
            var s = loadedStudents.FirstOrDefault(s => s.UntisKey == us.Key);

            result.Add(s);
        }

        return result;
    }

    private async Task<IEnumerable<StudentGroup>> ParseGroups(IEnumerable<Klasse> klassen)
    {
        var result = new List<StudentGroup>();

        var loadedGroups = _studentGroupService.GetLoadedGroups();

        foreach (var klasse in klassen)
        {
            // Class groups are named "Klasse <Name>" by the StudentGroupService.
            var g = loadedGroups.FirstOrDefault(g => g.UntisKey == $"Klasse {klasse.Name}");
            // Classes with no matching loaded group are skipped.
            if (g is not null)
                result.Add(g);
        }

        return result;
    }

    /// <summary>
    /// Creates a new Teacher per entry with the display name "Vorname Nachname", the timetable
    /// short name, and the same constant third argument for every teacher; no other service is
    /// consulted.
    /// </summary>
    private IEnumerable<Teacher> GetTeacher(IEnumerable<Lehrer> lehrer)
    {
        var result = new List<Teacher>();

        foreach (var l in lehrer)
        {
            var teacher = new Teacher(l.Vorname + " " + l.Nachname, l.Name, "EmailFeld Jonas fragen");
            result.Add(teacher);
        }

        return result;
    }
}
