/*
 * Gathers one student's evaluation results: absences, per-subject statistics, exam conflicts,
 * daily overviews and report recipient settings. The collections start as empty lists, and the
 * constructor fills them through AddRange. Their setters still allow swapping in other collections
 * afterwards.
 */
using ZALVOTRO.Collections;
namespace ZALVOTRO.UntisTool.Modul.WebUntis.Models
{
    public class StudentEvaluationObject
    {
        public Student Student { get; set; }
        public ICollection<EvaluatedAbsence> Absences { get; set; } = new List<EvaluatedAbsence>();
        public ICollection<StudentSubjectSummary> SubjectStats { get; set; } = new List<StudentSubjectSummary>();
        public ICollection<ExamConflict> ExamConflicts { get; set; } = new List<ExamConflict>();
        public ICollection<StudentDayOverview> DayOverview { get; set; } = new List<StudentDayOverview>();
        public ReportRecipientSettings? ReportRecipientSettings { get; set; } = null;
        /// <summary>
        /// Both IsRelevant and IsCritical stay false after construction, because the constructor
        /// does not set them.
        /// </summary>
        public bool IsRelevant { get; set; }
        /// <summary>
        /// Gibt an ob der Schüler kritische Fehlzeiten erreicht hat.
        /// </summary>
        public bool IsCritical { get; set; }
        public StudentEvaluationObject(Student student,
                                       IEnumerable<EvaluatedAbsence> absences,
                                       IEnumerable<StudentSubjectSummary> subjectStats,
                                       IEnumerable<ExamConflict> examConflicts,
                                       IEnumerable<StudentDayOverview> studentDayOverviews,
                                       ReportRecipientSettings reportRecipientSettings)
        {
            // The student and the report settings are stored as given, without checks.
            this.Student = student;
            Absences.AddRange(absences);
            SubjectStats.AddRange(subjectStats);
            ExamConflicts.AddRange(examConflicts);
            DayOverview.AddRange(studentDayOverviews);
            ReportRecipientSettings = reportRecipientSettings;
        }
    }
}
