/*
 * Loads one student's absences for the whole school year from the WebUntis platform and turns each
 * returned entry into an Absence model, linking the subject from the local timetable when its key
 * matches. Failures are written to the console instead of thrown, so apart from a null student the
 * caller always gets a list, possibly empty or partial.
 */
using ZALVOTRO.School.Untis;
using ZALVOTRO.School.WebUntis.Platform;
using ZALVOTRO.School.WebUntis.Platform.Components.Schemas;
using ZALVOTRO.UntisTool.Modul.WebUntis.Models;
using Student = ZALVOTRO.UntisTool.Modul.WebUntis.Models.Student;

namespace ZALVOTRO.UntisTool.Modul.WebUntis.Services.Factorys;

public class AbsenceService
{
    private readonly WebUntisService _webUntisService;
    /// <summary>
    /// Timetable supplying the school-year range and the subject list used for lookups.
    /// </summary>
    private readonly Stundenplan _plan;

    public AbsenceService(WebUntisService webUntisService, Stundenplan plan)
    {
        _webUntisService = webUntisService ?? throw new ArgumentNullException(nameof(webUntisService));
        _plan = plan ?? throw new ArgumentNullException(nameof(plan));
    }

    /// <summary>
    /// Returns an empty list when platformContext is null, when the response holds no student
    /// entry, or when the request fails; only the first student entry of the response is read.
    /// </summary>
    internal async Task<IEnumerable<Absence>> GetAbsencesForStudentAsync(Student student, PlatformContext platformContext)
    {
        // Checked before the try block, so a null student throws instead of being logged.
        ArgumentNullException.ThrowIfNull(student, nameof(student));

        var absences = new List<Absence>();

        try
        {
            var platformContext2 = platformContext;
            if (platformContext2 is null)
                return absences; 
            var dateRange = _plan.Schuljahr;

            // The range runs from midnight of the first school day to the last tick of the final
            // day (TimeOnly.MaxValue), so absences on the last day are included.
            var studentAbsenceTimesDto = await platformContext2.GetStudentAbsenceTimesAsync(
                    dateRange.Start.ToDateTime(TimeOnly.MinValue),
                    dateRange.End.ToDateTime(TimeOnly.MaxValue),
                    student.ExternKey)
                .ConfigureAwait(false);

            var studentData = studentAbsenceTimesDto?.Students?.FirstOrDefault();

            if (studentData is null)
                return absences;

            foreach (var absenceDto in studentData.AbsenceTimes)
            {
                try
                {
                    // The platform's subject name is compared with the timetable subject's Key;
                    // with no match the absence keeps a null Subject.
                    var subjectElement = _plan.Fächer.FirstOrDefault(f => f.Key == absenceDto.SubjectName);

                    Subject? subject = null;
                    if (subjectElement is not null)
                    {
                        subject = new Subject(subjectElement.Name)
                        {
                            Name = subjectElement.Name,
                            SubjectGroupKey = subjectElement.Fachgruppe?.Key
                        };
                    }

                    // An absence type other than Delay or Absence throws here, and the inner catch
                    // logs it and skips only that entry. Status text is matched exactly, so e.g.
                    // "Entschuldigt" with a capital letter, or any other unknown status, becomes
                    // Unentschuldigt.
                    var absence = new Absence
                    {
                        Student = student,
                        StartDate = absenceDto.Start,
                        EndDate = absenceDto.End,
                        AbsenceTimeMinutes = absenceDto.Minutes,
                        Subject = subject,
                        Type = absenceDto.Type switch
                        {
                            ClassRegExtStudentAbsenceType.Delay => AbsenceType.Delay,
                            ClassRegExtStudentAbsenceType.Absence => AbsenceType.Absence,
                            _ => throw new ArgumentOutOfRangeException()
                        },
                        Status = absenceDto.Status switch
                        {
                            "open" => AbsenceStatus.Offen,
                            "entschuldigt" => AbsenceStatus.Entschuldigt,
                            "nicht entschuldigt" => AbsenceStatus.Unentschuldigt,
                            _ => AbsenceStatus.Unentschuldigt
                        }
                    };
                    absences.Add(absence);
                }
                catch (Exception ex)
                {
                    Console.WriteLine($"Fehler beim Verarbeiten einer Absenz: {ex.Message}");
                }
            }
        }
        catch (Exception ex)
        {
            // Reached when the request or the loop itself fails; the absences collected before
            // that point are still returned.
            Console.WriteLine($"Fehler beim Abrufen der Absenzen für Student {student.Id}: {ex.Message}");
        }

        return absences;
    }
}
