/*
 * Adds two required integer columns, year and section, at Orders 3 and 4 after the inherited
 * student columns for SchuelerASV.dat. It also adds a remark that NotMapped keeps out of the
 * column mapping.
 */
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace ZALVOTRO.School.SchILD.Schemas
{
    [Table("SchuelerASV.dat")]
    public class SchuelerASV : Schueler
    {
        [Required, Column("Jahr", Order = 3)]
        public int Jahr { get; set; }

        [Required, Column("Abschnitt", Order = 4)]
        public int Abschnitt { get; set; }

        [NotMapped]
        public string Bemerkung { get; set; } = "";
    }
}
