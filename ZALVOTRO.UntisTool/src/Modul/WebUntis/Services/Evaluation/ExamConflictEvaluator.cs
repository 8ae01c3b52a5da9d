/*
 * Finds exams that a student's absences clash with. For every pair of absence and exam, it checks
 * the date, the time overlap and whether the student takes part in the exam, and it keeps at most
 * one conflict per exam.
 */
using ZALVOTRO.UntisTool.Modul.WebUntis.Models;


namespace ZALVOTRO.UntisTool.Modul.WebUntis.Services.Evaluation
{
    public class ExamConflictEvaluator
    {
        public async Task CheckConflictsAsync(Student student, Absence absences)
        {

        }

        public async Task<IEnumerable<ExamConflict>> EvaluateExamConflicts
            (IEnumerable<Absence> absences,
            IEnumerable<Exam> exams)
        {
            var conflicts = new List<ExamConflict>();

            foreach (var absence in absences)
            {
                // Only times of day are compared here; the date check further down uses StartDate
                // alone.
                var absenceStart = TimeOnly.FromDateTime(absence.StartDate);
                var absenceEnd = TimeOnly.FromDateTime(absence.EndDate);

                foreach (var exam in exams)
                {
                    bool sameDate = exam.Date == DateOnly.FromDateTime(absence.StartDate);
                    // The comparisons are strict: an absence that ends at 9:00 does not overlap an
                    // exam that starts at 9:00.
                    bool timeOverlap = absenceStart < exam.Range.End
                                       && absenceEnd > exam.Range.Start;
                    // A student counts as affected when listed directly by Id or when one of the
                    // exam's groups contains them.
                    bool studentAffected = exam.Students.Any(s => s?.Id == absence.Student.Id)
                                           || exam.Groups.Any(g => g.Students.Contains(absence.Student));

                    if (sameDate && timeOverlap && studentAffected)
                    {
                        // Only the first matching absence creates a conflict for an exam; later
                        // absences that overlap the same exam are skipped.
                        if (!conflicts.Any(r => r.Exam == exam))
                            conflicts.Add(new(exam, absence));
                    }
                }
            }


            return conflicts;
        }
    }
}
