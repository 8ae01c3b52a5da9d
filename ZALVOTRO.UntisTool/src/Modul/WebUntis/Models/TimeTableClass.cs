/*
 * A class name with its timetable days, starting with an empty list.
 */
using System.Collections.Generic;

namespace ZALVOTRO.UntisTool.Modul.WebUntis.Models
{
    public class TimeTableClass
    {
        public string Klasse { get; set; }
        public List<TimeTableDay> Days { get; set; } = new List<TimeTableDay>();
    }
}
