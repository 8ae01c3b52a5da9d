/*
 * One date with ten slots. Select builds a separate list for each slot, so several entries can
 * share a slot without appearing in the others.
 */
using ZALVOTRO.School.Untis;

namespace ZALVOTRO.UntisTool.Modul.WebUntis.Models
{
    public class TimeTableDay
    {
        public DateOnly Datum { get; set; }
        public List<GehalteneStunde>[] Stunden { get; set; } = Enumerable.Range(0, 10).Select(_ => new List<GehalteneStunde>()).ToArray();
    }
}
