/*
 * Three nullable flags, all null until set. The shown rule conditions compare them with a bool, so
 * null matches neither true nor false.
 */
namespace ZALVOTRO.UntisTool.Modul.WebUntis.Models
{
    public class StudentAttributes
    {
        public bool? AttestationRequirement { get; set; } = null;
        public bool? CompulsorySchooling { get; set; } = null;
        public bool? Adult { get; set; } = null;
    }
}
