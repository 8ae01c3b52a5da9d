/*
 * Maps one row of SchuelerAbitur.dat: the inherited student columns, then a required year under
 * the header "Abi-Jahr", then four subject and points pairs and the summary values. Apart from the
 * year, every added property is nullable, so an unset value stays null rather than empty or zero.
 */
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace ZALVOTRO.School.SchILD.Schemas
{
    [Table("SchuelerAbitur.dat")]
    public class SchuelerAbitur : Schueler
    {
        [Required, Column("Abi-Jahr", Order = 3)]
        public int AbiJahr { get; set; }

        [Column("Fach1", Order = 4)]
        public string? Fach1 { get; set; }

        /// <summary>
        /// Each Fach and Punkte pair sits on adjacent Orders, so subject n lands at Order 2n+2 and
        /// its points at 2n+3. For example, n = 1 gives 4 and 5, and n = 4 gives 10 and 11.
        /// </summary>
        [Column("Punkte1", Order = 5)]
        public int? Punkte1 { get; set; }

        [Column("Fach2", Order = 6)]
        public string? Fach2 { get; set; }

        [Column("Punkte2", Order = 7)]
        public int? Punkte2 { get; set; }

        [Column("Fach3", Order = 8)]
        public string? Fach3 { get; set; }

        [Column("Punkte3", Order = 9)]
        public int? Punkte3 { get; set; }

        [Column("Fach4", Order = 10)]
        public string? Fach4 { get; set; }

        [Column("Punkte4", Order = 11)]
        public int? Punkte4 { get; set; }

        [Column("SummeBlockI", Order = 12)]
        public int? SummeBlockI { get; set; }

        [Column("SummeBlockII", Order = 13)]
        public int? SummeBlockII { get; set; }

        [Column("Gesamtpunktzahl", Order = 14)]
        public int? Gesamtpunktzahl { get; set; }

        [Column("Durchschnittsnote", Order = 15)]
        public string? Durchschnittsnote { get; set; }
    }
}
