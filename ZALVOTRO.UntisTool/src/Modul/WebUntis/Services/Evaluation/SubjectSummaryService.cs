/*
 * Builds one absence summary per subject of the given student by matching the evaluated absences
 * to each subject through its Untis key.
 */
using ZALVOTRO.School.Untis;
using ZALVOTRO.UntisTool.Modul.WebUntis.Models;
using Student = ZALVOTRO.UntisTool.Modul.WebUntis.Models.Student;

namespace ZALVOTRO.UntisTool.Modul.WebUntis.Services.Evaluation
{
    public class SubjectSummaryService
    {

        private Stundenplan stundenplan;
        public SubjectSummaryService(Stundenplan stundenplan)
        {
            this.stundenplan = stundenplan;
        }

        public async Task<IEnumerable<StudentSubjectSummary>> GetSubjectSummaryAsync(
        Student student,
        IEnumerable<EvaluatedAbsence> absences)
        {
            var results = new List<StudentSubjectSummary>();
            // Computed but not passed on; totals here use the student's subjects as given.
            var current_period = stundenplan.Perioden.FindOrDefault(DateOnly.FromDateTime(DateTime.Today));

            // A subject with no matching absence still gets a summary, with zero lessons absent
            // and zero delays.
            foreach (var subject in student.Subjects)
            {
                // Delays count toward the delay tally and also add their relevant lessons to the
                // absence total, so two 2-lesson absences, one of them a delay, give 4 lessons and
                // 1 delay. Each subject must already carry its taught-lesson count.
                var summary = new StudentSubjectSummary
                {
                    Subject = subject,
                    TotalAbsenceTimeLessons = absences
                        .Where(a => a.Subject is not null && a.Subject.UntisKey == subject.UntisKey)
                        .Sum(a => a.AbsenceTimeRelevantLessons),
                    TotalLessonsTeached = subject.LessonsTeached!.Value,
                    DelayCount = absences
                    .Count(a => (a)._absence.Type == AbsenceType.Delay && a.Subject is not null && a.Subject.UntisKey == subject.UntisKey),
                };

                results.Add(summary);
            }

            return results;
        }
    }
}
