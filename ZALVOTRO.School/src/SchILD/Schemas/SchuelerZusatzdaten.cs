/*
 * Maps SchuelerZusatzdaten.dat rows onto a Schueler-derived record with 26 optional columns at
 * Orders 3 to 28, none Required. Text columns default to empty strings. The four dates are
 * nullable DateOnly values read through DateOnlyConverter. EP-Jahre is the one numeric column, an
 * int?.
 */
using System.ComponentModel;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

#pragma warning disable CS0169
#pragma warning disable CA1002

namespace ZALVOTRO.School.SchILD.Schemas;

/// <summary>
///   Excel-Tabelle <c>SchuelerZusatzdaten.dat</c>
/// </summary>
[Table("SchuelerZusatzdaten.dat")]
public class SchuelerZusatzdaten : Schueler
{
    #region Generic Columns

    [Column("Namenszusatz", Order = 3)]
    public string Namenszusatz { get; set; } = "";

    [Column("Geburtsname", Order = 4)]
    public string Geburtsname { get; set; } = "";

    [Column("Geburtsort", Order = 5)]
    public string Geburtsort { get; set; } = "";

    [Column("Ortsteil", Order = 6)]
    public string Ortsteil { get; set; } = "";

    [Column("Telefon-Nr.", Order = 7)]
    public string TelefonNr { get; set; } = "";

    [Column("E-Mail", Order = 8)]
    public string EMail { get; set; } = "";

    /// <summary>
    /// Property names adapt the headers. For this one, "2." becomes a trailing 2 and ö becomes oe.
    /// Elsewhere in this class, punctuation such as "-" and "/" is dropped.
    /// </summary>
    [Column("2. Staatsang.", Order = 9)]
    public string Staatsangehoerigkeit2 { get; set; } = "";

    [Column("Externe ID-Nr", Order = 10)]
    public string ExterneIdNr { get; set; } = "";

    [Column("Sportbefreiung", Order = 11)]
    public string Sportbefreiung { get; set; } = "";

    [Column("Fahrschülerart", Order = 12)]
    public string Fahrschuelerart { get; set; } = "";

    [Column("Haltestelle", Order = 13)]
    public string Haltestelle { get; set; } = "";

    [Column("Einschulungsart", Order = 14)]
    public string Einschulungsart { get; set; } = "";

    /// <summary>
    /// Nullable dates let an unset cell stay null instead of becoming DateOnly.MinValue.
    /// </summary>
    [Column("Entlassdatum", Order = 15)]
    [TypeConverter(typeof(DateOnlyConverter))]
    public DateOnly? Entlassdatum { get; set; }

    [Column("Entlassjahrgang", Order = 16)]
    public string Entlassjahrgang { get; set; } = "";

    [Column("Datum Schulwechsel", Order = 17)]
    [TypeConverter(typeof(DateOnlyConverter))]
    public DateOnly? DatumSchulwechsel { get; set; }

    [Column("Bemerkungen", Order = 18)]
    public string Bemerkungen { get; set; } = "";

    /// <summary>
    /// Bkazvo keeps the header's letters and changes only their casing.
    /// </summary>
    [Column("BKAZVO", Order = 19)]
    public string Bkazvo { get; set; } = "";

    [Column("BeginnBildungsgang", Order = 20)]
    [TypeConverter(typeof(DateOnlyConverter))]
    public DateOnly? BeginnBildungsgang { get; set; }

    [Column("Anmeldedatum", Order = 21)]
    [TypeConverter(typeof(DateOnlyConverter))]
    public DateOnly? Anmeldedatum { get; set; }

    [Column("Bafög", Order = 22)]
    public string Bafoeg { get; set; } = "";

    /// <summary>
    /// EP-Jahre is int?, so an empty cell stays null rather than 0.
    /// </summary>
    [Column("EP-Jahre", Order = 23)]
    public int? EpJahre { get; set; }

    [Column("Fax/Mobilnr", Order = 24)]
    public string FaxMobilnr { get; set; } = "";

    [Column("Ausweisnummer", Order = 25)]
    public string Ausweisnummer { get; set; } = "";

    /// <summary>
    /// SchulischeEMail is a separate column from E-Mail at Order 8, and both stay plain strings.
    /// </summary>
    [Column("schulische E-Mail", Order = 26)]
    public string SchulischeEMail { get; set; } = "";

    [Column("Masern-Impfnachweis", Order = 27)]
    public string MasernImpfnachweis { get; set; } = "";

    [Column("bisherige ID", Order = 28)]
    public string BisherigeId { get; set; } = "";

    #endregion
}
