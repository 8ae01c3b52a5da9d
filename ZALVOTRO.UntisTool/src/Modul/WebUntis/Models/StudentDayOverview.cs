/*
 * One date with ten timetable slots, all null until filled.
 */
using ZALVOTRO.School.Untis;

namespace ZALVOTRO.UntisTool.Modul.WebUntis.Models
{
    public class StudentDayOverview
    {
        public DateOnly Datum { get; set; }
        public TimeTableSlot[] Slots { get; set; } = new TimeTableSlot[10];
    }
}
