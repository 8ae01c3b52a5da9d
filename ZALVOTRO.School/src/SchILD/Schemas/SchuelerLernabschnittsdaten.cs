/*
 * Maps SchuelerLernabschnittsdaten.dat rows onto a Schueler-derived record, one per Jahr and
 * Abschnitt. The record holds class, organisation, Förderschwerpunkt, assessment, qualification
 * and absence columns at Orders 3 to 29. Four date columns are nullable DateOnly values read
 * through DateOnlyConverter. Counts and Abschluss are int?. Most text columns default to empty
 * strings.
 */
using System.ComponentModel;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

#pragma warning disable CS0169
#pragma warning disable CA1002

namespace ZALVOTRO.School.SchILD.Schemas;

/// <summary>
///   Excel-Tabelle <c>SchuelerLernabschnittsdaten.dat</c>
/// </summary>
[Table("SchuelerLernabschnittsdaten.dat")]
public class SchuelerLernabschnittsdaten : Schueler
{
    #region Generic Columns

    [Required]
    [Column("Jahr", Order = 3)]
    public int Jahr { get; set; }

    [Required]
    [Column("Abschnitt", Order = 4)]
    public int Abschnitt { get; set; }

    [Column("Jahrgang", Order = 5)]
    public string Jahrgang { get; set; } = "";

    [Column("Klasse", Order = 6)]
    public string Klasse { get; set; } = "";

    [Column("Schulgliederung", Order = 7)]
    public string Schulgliederung { get; set; } = "";

    [Column("OrgForm", Order = 8)]
    public string OrgForm { get; set; } = "";

    [Column("Klassenart", Order = 9)]
    public string Klassenart { get; set; } = "";

    [Column("Fachklasse", Order = 10)]
    public string Fachklasse { get; set; } = "";

    /// <summary>
    /// Property names replace ö with oe. For the second column, the leading "2." becomes a trailing
    /// 2.
    /// </summary>
    [Column("Förderschwerpunkt", Order = 11)]
    public string Foerderschwerpunkt { get; set; } = "";

    [Column("2. Förderschwerpunkt", Order = 12)]
    public string Foerderschwerpunkt2 { get; set; } = "";

    /// <summary>
    /// Schwerstbehinderung, Wertung and Wiederholung are Required strings. Required rejects an
    /// empty string by default, so their empty defaults fail validation until a value is read in.
    /// </summary>
    [Required]
    [Column("Schwerstbehinderung", Order = 13)]
    public string Schwerstbehinderung { get; set; } = "";

    [Required]
    [Column("Wertung", Order = 14)]
    public string Wertung { get; set; } = "";

    [Required]
    [Column("Wiederholung", Order = 15)]
    public string Wiederholung { get; set; } = "";

    [Column("Klassenlehrer", Order = 16)]
    public string Klassenlehrer { get; set; } = "";

    [Column("Versetzung", Order = 17)]
    public string Versetzung { get; set; } = "";

    /// <summary>
    /// Abschluss is a nullable int, while the allg.-bildender and berufsbez. Abschluss columns
    /// further down are strings.
    /// </summary>
    [Column("Abschluss", Order = 18)]
    public int? Abschluss { get; set; }

    [Column("Schwerpunkt", Order = 19)]
    public string Schwerpunkt { get; set; } = "";

    /// <summary>
    /// The TypeConverter attribute names DateOnlyConverter for the cell text. The nullable type
    /// lets a missing date stay null.
    /// </summary>
    [Column("Konferenzdatum", Order = 20)]
    [TypeConverter(typeof(DateOnlyConverter))]
    public DateOnly? Konferenzdatum { get; set; }

    [Column("Zeugnisdatum", Order = 21)]
    [TypeConverter(typeof(DateOnlyConverter))]
    public DateOnly? Zeugnisdatum { get; set; }

    /// <summary>
    /// Both absence sums are nullable, so an empty cell stays null rather than 0.
    /// </summary>
    [Column("SummeFehlstd", Order = 22)]
    public int? SummeFehlstd { get; set; }

    [Column("SummeFehlstd_unentschuldigt", Order = 23)]
    public int? SummeFehlstdUnentschuldigt { get; set; }

    [Column("allg.-bildender Abschluss", Order = 24)]
    public string AllgBildenderAbschluss { get; set; } = "";

    [Column("berufsbez. Abschluss", Order = 25)]
    public string BerufsbezAbschluss { get; set; } = "";

    [Column("Zeugnisart", Order = 26)]
    public string Zeugnisart { get; set; } = "";

    [Column("Fehlstunden-Grenzwert", Order = 27)]
    public int? FehlstundenGrenzwert { get; set; }

    /// <summary>
    /// DatumVon and DatumBis are independent nullable dates. Nothing here checks that Von comes
    /// before Bis.
    /// </summary>
    [Column("Datum von", Order = 28)]
    [TypeConverter(typeof(DateOnlyConverter))]
    public DateOnly? DatumVon { get; set; }

    [Column("Datum bis", Order = 29)]
    [TypeConverter(typeof(DateOnlyConverter))]
    public DateOnly? DatumBis { get; set; }

    #endregion
}
