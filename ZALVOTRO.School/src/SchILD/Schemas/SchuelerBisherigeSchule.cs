/*
 * Maps one previous-school row of SchuelerBisherigeSchulen.dat. After the inherited student
 * columns come school data, transfer status, a date range and a year-group range at Orders 3 to
 * 13.
 */
using System.ComponentModel;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace ZALVOTRO.School.SchILD.Schemas
{
    [Table("SchuelerBisherigeSchulen.dat")]
    public class SchuelerBisherigeSchule : Schueler
    {
        [Column("Schulform", Order = 3)]
        public string Schulform { get; set; } = "";

        [Column("Schulname", Order = 4)]
        public string Schulname { get; set; } = "";

        [Column("Schulanschrift", Order = 5)]
        public string Schulanschrift { get; set; } = "";

        [Column("Schulnr", Order = 6)]
        public string Schulnr { get; set; } = "";

        [Column("Abschlussart", Order = 7)]
        public string Abschlussart { get; set; } = "";

        [Column("Bemerkung", Order = 8)]
        public string Bemerkung { get; set; } = "";

        [Column("Versetzt", Order = 9)]
        public string Versetzt { get; set; } = "";

        /// <summary>
        /// The from and to dates are nullable and go through DateOnlyConverter, so either end of
        /// the range can stay null. The matching Jahrgang range at Orders 12 and 13 stays plain
        /// text defaulting to empty.
        /// </summary>
        [Column("Datum von", Order = 10)]
        [TypeConverter(typeof(DateOnlyConverter))]
        public DateOnly? DatumVon { get; set; }

        [Column("Datum bis", Order = 11)]
        [TypeConverter(typeof(DateOnlyConverter))]
        public DateOnly? DatumBis { get; set; }

        [Column("Jahrgang von", Order = 12)]
        public string JahrgangVon { get; set; } = "";

        [Column("Jahrgang bis", Order = 13)]
        public string JahrgangBis { get; set; } = "";
    }
}
