/*
 * Records one absence: its time span, its length in minutes and in lessons, an optional subject,
 * its type and its status, which starts as Offen.
 */
using ZALVOTRO.UntisTool.Modul.WebUntis.Services.Factorys;

namespace ZALVOTRO.UntisTool.Modul.WebUntis.Models
{
    public class Absence
    {
        public Student Student { get; set; }

        public DateTime StartDate { get; set; }
        public DateTime EndDate { get; set; }

        public int AbsenceTimeMinutes { get; set; }
        public int AbsenceTimeLesons { get; set; }

        public Subject? Subject { get; set; }

        public AbsenceType Type { get; set; }

        public AbsenceStatus Status { get; set; } = AbsenceStatus.Offen;
    }


}
