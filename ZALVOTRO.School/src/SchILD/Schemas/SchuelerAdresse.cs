/*
 * Maps one address row of SchuelerAdressen.dat onto the inherited student columns plus 24 further
 * columns at Orders 3 to 26. Only Name1 is required beyond the base. The text properties default
 * to empty, while the two contract dates are nullable and go through DateOnlyConverter.
 */
using System.ComponentModel;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace ZALVOTRO.School.SchILD.Schemas
{
    [Table("SchuelerAdressen.dat")]
    public class SchuelerAdresse : Schueler
    {
        [Column("Adressart", Order = 3)]
        public string Adressart { get; set; } = "";

        [Column("Name1", Order = 4)]
        [Required]
        public string Name1 { get; set; } = "";

        [Column("Name2", Order = 5)]
        public string Name2 { get; set; } = "";

        /// <summary>
        /// Several column names differ from their property names, such as "Straße", "1. Tel.-Nr."
        /// and "Fax-Nr.". The attribute string is the mapped column name, so renaming a property
        /// leaves the mapping as it is, but editing the string changes it.
        /// </summary>
        [Column("Straße", Order = 6)]
        public string Strasse { get; set; } = "";

        [Column("PLZ", Order = 7)]
        public string Plz { get; set; } = "";

        [Column("Ort", Order = 8)]
        public string Ort { get; set; } = "";

        [Column("1. Tel.-Nr.", Order = 9)]
        public string Telefon1 { get; set; } = "";

        [Column("2. Tel.-Nr.", Order = 10)]
        public string Telefon2 { get; set; } = "";

        [Column("E-Mail", Order = 11)]
        public string EMail { get; set; } = "";

        [Column("Betreuer Nachname", Order = 12)]
        public string BetreuerNachname { get; set; } = "";

        [Column("Betreuer Vorname", Order = 13)]
        public string BetreuerVorname { get; set; } = "";

        [Column("Betreuer Anrede", Order = 14)]
        public string BetreuerAnrede { get; set; } = "";

        [Column("Betreuer Tel.-Nr.", Order = 15)]
        public string BetreuerTelefon { get; set; } = "";

        [Column("Betreuer E-Mail", Order = 16)]
        public string BetreuerEMail { get; set; } = "";

        [Column("Betreuer Abteilung", Order = 17)]
        public string BetreuerAbteilung { get; set; } = "";


        /// <summary>
        /// Vertragsbeginn and Vertragsende are DateOnly?, so an unset contract date stays null
        /// rather than the default DateOnly value.
        /// </summary>
        [Column("Vertragsbeginn", Order = 18)]
        [TypeConverter(typeof(DateOnlyConverter))]
        public DateOnly? Vertragsbeginn { get; set; }

        [Column("Vertragsende", Order = 19)]
        [TypeConverter(typeof(DateOnlyConverter))]
        public DateOnly? Vertragsende { get; set; }

        [Column("Fax-Nr.", Order = 20)]
        public string Fax { get; set; } = "";

        [Column("Bemerkung", Order = 21)]
        public string Bemerkung { get; set; } = "";

        [Column("Branche", Order = 22)]
        public string Branche { get; set; } = "";

        [Column("Zusatz 1", Order = 23)]
        public string Zusatz1 { get; set; } = "";

        [Column("Zusatz 2", Order = 24)]
        public string Zusatz2 { get; set; } = "";

        /// <summary>
        /// The SchILD and external address IDs are plain strings at the last two Orders, 25 and 26,
        /// so neither is held to a numeric format.
        /// </summary>
        [Column("SchILD-Adress-ID", Order = 25)]
        public string SchildAdressId { get; set; } = "";

        [Column("externe Adress-ID", Order = 26)]
        public string ExterneAdressId { get; set; } = "";
    }
}
