/*
 * Per-subject taught and missed totals for one student, plus a delay count.
 */
using System;

namespace ZALVOTRO.UntisTool.Modul.WebUntis.Models
{
    public class StudentSubjectSummary
    {
        public Subject Subject { get; set; }
        public int? TotalMinutesTeached { get; set; }
        public int? TotalLessonsTeached { get; set; }
        public int? TotalAbsenceTimeMinutes { get; set; }
        public int? TotalAbsenceTimeLessons { get; set; }
        /// <summary>
        /// For example, 3 missed lessons of 40 taught gives 7.5, and 7 of 30 gives 23.33. A null or
        /// zero total, or null missed lessons, yields 0, never null.
        /// </summary>
        public double? PercentageAbsenceLessons => (TotalLessonsTeached > 0 && TotalAbsenceTimeLessons != null ? Math.Round((double)TotalAbsenceTimeLessons / TotalLessonsTeached.Value * 100, 2) : 0);
        public int DelayCount { get; set; }
    }
}
