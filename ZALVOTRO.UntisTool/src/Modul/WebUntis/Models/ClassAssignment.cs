/*
 * Records membership in a class by name, with optional entry and exit dates.
 */
namespace ZALVOTRO.UntisTool.Modul.WebUntis.Models
{
    public class ClassAssignment
    {

        public string ClassName { get; set; } = null!;
        public DateOnly? EntryDate { get; set; }
        public DateOnly? ExitDate { get; set; }
    }
}
