/*
 * Pairs a held lesson with an optional evaluated absence and derives the attendance status from
 * that absence.
 */
using System;

namespace ZALVOTRO.UntisTool.Modul.WebUntis.Models
{
    public class TimeTableSlot
    {
        public School.Untis.GehalteneStunde Stunde { get; set; }
        public EvaluatedAbsence? Absence { get; set; }
        public AttendanceStatus Status
        {
            get
            {
                // No absence gives Present. An absence of type Delay gives Late, and any other
                // type gives Absent.
                if (Absence != null)
                {
                    if(Absence._absence.Type == AbsenceType.Delay)
                        return AttendanceStatus.Late;
                    else
                        return AttendanceStatus.Absent;
                }
                return AttendanceStatus.Present;
            }
        }
    }
}
