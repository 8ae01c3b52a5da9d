/*
 * Maps one guardian row of SchuelerErzieher.dat. After the inherited student columns come a
 * guardian kind, up to two persons with salutation, title and names, one shared postal address, an
 * e-mail per person and a letter flag.
 */
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace ZALVOTRO.School.SchILD.Schemas
{
    [Table("SchuelerErzieher.dat")]
    public class SchuelerErzieher : Schueler
    {
        [Column("Erzieherart", Order = 3)]
        public string Erzieherart { get; set; } = "";

        [Column("Anrede 1.Person", Order = 4)]
        public string Anrede1 { get; set; } = "";

        [Column("Titel 1.Person", Order = 5)]
        public string Titel1 { get; set; } = "";

        /// <summary>
        /// Only the first person's surname is required. Every field of the second person may stay
        /// empty, so a row for a single guardian can leave Orders 8 to 11 blank.
        /// </summary>
        [Required, Column("Nachname 1.Person", Order = 6)]
        public string Nachname1 { get; set; } = "";

        [Column("Vorname 1.Person", Order = 7)]
        public string Vorname1 { get; set; } = "";

        [Column("Anrede 2.Person", Order = 8)]
        public string Anrede2 { get; set; } = "";

        [Column("Titel 2.Person", Order = 9)]
        public string Titel2 { get; set; } = "";

        [Column("Nachname 2.Person", Order = 10)]
        public string Nachname2 { get; set; } = "";

        [Column("Vorname 2.Person", Order = 11)]
        public string Vorname2 { get; set; } = "";

        [Column("Straße", Order = 12)]
        public string Strasse { get; set; } = "";

        [Column("PLZ", Order = 13)]
        public string Plz { get; set; } = "";

        [Column("Ort", Order = 14)]
        public string Ort { get; set; } = "";

        [Column("Ortsteil", Order = 15)]
        public string Ortsteil { get; set; } = "";

        /// <summary>
        /// The two e-mail columns are split around Anschreiben, at Orders 16 and 18, so they are
        /// not adjacent.
        /// </summary>
        [Column("E-Mail 1. Person", Order = 16)]
        public string EMail1 { get; set; } = "";

        /// <summary>
        /// Anschreiben is required and starts as "J", so a newly created record already holds a
        /// value for it before anything is assigned.
        /// </summary>
        [Required, Column("Anschreiben", Order = 17)]
        public string Anschreiben { get; set; } = "J";

        [Column("E-Mail 2. Person", Order = 18)]
        public string EMail2 { get; set; } = "";
    }
}
