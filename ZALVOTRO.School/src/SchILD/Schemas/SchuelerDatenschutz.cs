/*
 * Maps one data-protection row of SchuelerDatenschutz.dat: a required item label for the student,
 * plus consent and asked values kept as text, both defaulting to empty.
 */
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace ZALVOTRO.School.SchILD.Schemas
{
    [Table("SchuelerDatenschutz.dat")]
    public class SchuelerDatenschutz : Schueler
    {
        [Required, Column("Bezeichnung", Order = 3)]
        public string Bezeichnung { get; set; } = "";

        [Column("Zustimmung", Order = 4)]
        public string Zustimmung { get; set; } = "";

        [Column("Abgefragt", Order = 5)]
        public string Abgefragt { get; set; } = "";
    }
}
