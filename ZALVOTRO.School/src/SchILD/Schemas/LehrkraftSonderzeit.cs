/*
 * Describes one row of the LehrkraefteSonderzeiten.dat table. Each row holds a teacher, a time
 * kind, a reason and a number of hours. All four columns are required and sit at Orders 0 to 3.
 */
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace ZALVOTRO.School.SchILD.Schemas
{
    [Table("LehrkraefteSonderzeiten.dat")]
    public class LehrkraftSonderzeit
    {
        [Required, Column("Lehrkraft", Order = 0)]
        public string Lehrkraft { get; set; } = "";

        [Required, Column("Zeitart", Order = 1)]
        public string Zeitart { get; set; } = "";

        [Required, Column("Grund", Order = 2)]
        public string Grund { get; set; } = "";

        [Required, Column("Anzahl Stunden", Order = 3)]
        public double AnzahlStunden { get; set; }
    }
}
