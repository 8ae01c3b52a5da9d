/*
 * Maps the main per-student row of SchuelerBasisdaten.dat: the inherited name and birth date, then
 * sex and status, then a long run of optional columns. Those columns cover address, religion,
 * school career, previous school, support needs and origin. Sex goes through GenderTypeConverter
 * into the Gender type, and ToString builds a short display label from the name and class.
 * Declaration order does not follow column Order everywhere, and two properties carry the same
 * column name. The Order values, not the source order, therefore give each column's position.
 */
using System.ComponentModel;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

using ZALVOTRO.Contact;
using ZALVOTRO.School.SchILD.Converter;

namespace ZALVOTRO.School.SchILD.Schemas
{
    [Table("SchuelerBasisdaten.dat")]
    public class SchuelerBasisdaten : Schueler
    {
        /// <summary>
        /// Formats the record as "Nachname, Vorname (Klasse)". For example, surname "X", first name
        /// "Y" and class "5a" give "X, Y (5a)", and a null Klasse gives "X, Y ()". The string
        /// always ends with ")", so Trim can only strip leading whitespace that comes from
        /// Nachname.
        /// </summary>
        public override string ToString()
        {
            return $"{this.Nachname}, {this.Vorname} ({this.Klasse})".Trim();
        }

        /// <summary>
        /// Gender is not a primitive, so GenderTypeConverter is attached to convert between the
        /// cell text and a Gender value. Like Status, this column is required.
        /// </summary>
        [Column("Geschlecht", Order = 3)]
        [TypeConverter(typeof(GenderTypeConverter))]
        [Required]
        public Gender Geschlecht { get; set; }

        [Column("Status", Order = 4)]
        [Required]
        public int Status { get; set; }

        [Column("PLZ", Order = 5)]
        public string? PLZ { get; set; }

        [Column("Ort", Order = 6)]
        public string? Ort { get; set; }

        [Column("Straße", Order = 7)]
        public string? Strasse { get; set; }

        /// <summary>
        /// Yes/no columns such as Aussiedler are bool?, so an unset value stays null instead of
        /// defaulting to false.
        /// </summary>
        [Column("Aussiedler", Order = 8)]
        public bool? Aussiedler { get; set; }

        [Column("1. Staatsang.", Order = 9)]
        public string? Staatsangehoerigkeit1 { get; set; }

        [Column("Konfession", Order = 10)]
        public string? Konfession { get; set; }

        [Column("StatistikKrz Konfession", Order = 11)]
        public string? StatistikKrzKonfession { get; set; }

        /// <summary>
        /// Zuzugsjahr is declared between Orders 11 and 12 but carries Order 50. That places its
        /// column between "Schulnr. neue Schule" at 49 and "Geburtsland Schüler" at 51.
        /// </summary>
        [Column("Zuzugsjahr", Order = 50)]
        public int? Zuzugsjahr { get; set; }

        [Column("Aufnahmedatum", Order = 12)]
        public DateOnly? Aufnahmedatum { get; set; }

        [Column("Abmeldedatum Religionsunterricht", Order = 13)]
        public DateOnly? AbmeldedatumReli { get; set; }

        [Column("Anmeldedatum Religionsunterricht", Order = 14)]
        public DateOnly? AnmeldedatumReli { get; set; }

        [Column("Schulpflicht erf.", Order = 15)]
        public bool? SchulpflichtErfüllt { get; set; }

        [Column("Reform-Pädagogik", Order = 16)]
        public bool? ReformPaedagogik { get; set; }

        [Column("Nr. Stammschule", Order = 17)]
        public string? NrStammschule { get; set; }

        /// <summary>
        /// Jahr and Abschnitt are nullable here, whereas SchuelerASV requires both. Klasse is text
        /// and also feeds ToString.
        /// </summary>
        [Column("Jahr", Order = 18)]
        public int? Jahr { get; set; }

        [Column("Abschnitt", Order = 19)]
        public int? Abschnitt { get; set; }

        [Column("Jahrgang", Order = 20)]
        public string? Jahrgang { get; set; }

        [Column("Klasse", Order = 21)]
        public string? Klasse { get; set; }

        [Column("Schulgliederung", Order = 22)]
        public string? Schulgliederung { get; set; }

        [Column("OrgForm", Order = 23)]
        public string? OrgForm { get; set; }

        [Column("Klassenart", Order = 24)]
        public string? Klassenart { get; set; }

        [Column("Fachklasse", Order = 25)]
        public string? Fachklasse { get; set; }

        [Column("Noch frei", Order = 26)]
        public string? NochFrei { get; set; }

        [Column("Verpflichtung Sprachförderkurs", Order = 27)]
        public string? VerpflichtungSprachfoerderkurs { get; set; }

        [Column("Teilnahme Sprachförderkurs", Order = 28)]
        public string? TeilnahmeSprachfoerderkurs { get; set; }

        /// <summary>
        /// Einschulungsjahr and the two JahrWechsel columns hold years as strings, unlike Jahr and
        /// Zuzugsjahr, which are int?. They are therefore not limited to integers.
        /// </summary>
        [Column("Einschulungsjahr", Order = 29)]
        public string? Einschulungsjahr { get; set; }

        [Column("Übergangsempf. JG5", Order = 30)]
        public string? UebergangsempfJG5 { get; set; }

        [Column("Jahr Wechsel S1", Order = 31)]
        public string? JahrWechselS1 { get; set; }

        [Column("1. Schulform S1", Order = 32)]
        public string? SchulformS1 { get; set; }

        [Column("Jahr Wechsel S2", Order = 33)]
        public string? JahrWechselS2 { get; set; }

        /// <summary>
        /// EndeEingliederungsphase and EndeAnschlussfoerderung both name the column
        /// "Migrationsinformation" and differ only in Orders 56 and 57. These are the two highest
        /// Orders in this class and come after Dauer Kindergartenbesuch at 55.
        /// </summary>
        [Column("Migrationsinformation", Order = 56)]
        [TypeConverter(typeof(DateOnlyConverter))]
        public DateOnly? EndeEingliederungsphase { get; set; }

        [Column("Migrationsinformation", Order = 57)]
        [TypeConverter(typeof(DateOnlyConverter))]
        public DateOnly? EndeAnschlussfoerderung { get; set; }

        /// <summary>
        /// The support-need and LS columns from Order 34 to 47 are all nullable strings, including
        /// LS Entlassdatum, so a date in them stays text rather than becoming a DateOnly.
        /// </summary>
        [Column("Förderschwerpunkt", Order = 34)]
        public string? Foerderschwerpunkt { get; set; }

        [Column("2. Förderschwerpunkt", Order = 35)]
        public string? Foerderschwerpunkt2 { get; set; }

        [Column("Schwerstbehinderung", Order = 36)]
        public string? Schwerstbehinderung { get; set; }

        [Column("Autist", Order = 37)]
        public string? Autist { get; set; }

        [Column("LS Schulnr.", Order = 38)]
        public string? LSSchulnr { get; set; }

        [Column("LS Schulform", Order = 39)]
        public string? LSSchulform { get; set; }

        [Column("Herkunft", Order = 40)]
        public string? Herkunft { get; set; }

        [Column("LS Entlassdatum", Order = 41)]
        public string? LSEntlassdatum { get; set; }

        [Column("LS Jahrgang", Order = 42)]
        public string? LSJahrgang { get; set; }

        [Column("LS Versetzung", Order = 43)]
        public string? LSVersetzung { get; set; }

        [Column("LS Reformpädagogik", Order = 44)]
        public string? LSReformPaedagogik { get; set; }

        [Column("LS Gliederung", Order = 45)]
        public string? LSGliederung { get; set; }

        [Column("LS Fachklasse", Order = 46)]
        public string? LSFachklasse { get; set; }

        [Column("LS Abschluss", Order = 47)]
        public string? LSAbschluss { get; set; }

        [Column("Abschluss", Order = 48)]
        public string? Abschluss { get; set; }

        [Column("Schulnr. neue Schule", Order = 49)]
        public string? SchulnrNeueSchule { get; set; }

        /// <summary>
        /// The birth-country, language and kindergarten columns fill Orders 51 to 55, right after
        /// Zuzugsjahr at 50.
        /// </summary>
        [Column("Geburtsland Schüler", Order = 51)]
        public string? GeburtslandSchueler { get; set; }

        [Column("Geburtsland Mutter", Order = 52)]
        public string? GeburtslandMutter { get; set; }

        [Column("Geburtsland Vater", Order = 53)]
        public string? GeburtslandVater { get; set; }

        [Column("Verkehrssprache", Order = 54)]
        public string? Verkehrssprache { get; set; }

        [Column("Dauer Kindergartenbesuch", Order = 55)]
        public string? DauerKindergartenbesuch { get; set; }
    }
}
