/*
 * Maps SchuelerLeistungsdaten.dat rows onto a Schueler-derived record. The Required columns are
 * Jahr, Abschnitt and Fach. Teacher, course, grade, hour and absence columns follow at Orders 6 to
 * 18. Count columns are nullable ints, and text columns default to empty strings.
 */
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

#pragma warning disable CS0169
#pragma warning disable CA1002

namespace ZALVOTRO.School.SchILD.Schemas;

/// <summary>
///   Excel-Tabelle <c>SchuelerLeistungsdaten.dat</c>
/// </summary>
[Table("SchuelerLeistungsdaten.dat")]
public class SchuelerLeistungsdaten : Schueler
{
    #region Generic Columns

    [Required]
    [Column("Jahr", Order = 3)]
    public int Jahr { get; set; }

    [Required]
    [Column("Abschnitt", Order = 4)]
    public int Abschnitt { get; set; }

    /// <summary>
    /// With default settings, Required rejects an empty string during DataAnnotations validation,
    /// so the empty default does not satisfy it.
    /// </summary>
    [Required]
    [Column("Fach", Order = 5)]
    public string Fach { get; set; } = "";

    [Column("Fachlehrer", Order = 6)]
    public string Fachlehrer { get; set; } = "";

    [Column("Kursart", Order = 7)]
    public string Kursart { get; set; } = "";

    [Column("Kurs", Order = 8)]
    public string Kurs { get; set; } = "";

    /// <summary>
    /// Note is text, so grade values pass through unparsed.
    /// </summary>
    [Column("Note", Order = 9)]
    public string Note { get; set; } = "";

    [Column("Abiturfach", Order = 10)]
    public int? Abiturfach { get; set; }

    [Column("Wochenstd.", Order = 11)]
    public int? Wochenstd { get; set; }

    [Column("Externe Schulnr.", Order = 12)]
    public string ExterneSchulnr { get; set; } = "";

    [Column("Zusatzkraft", Order = 13)]
    public string Zusatzkraft { get; set; } = "";

    [Column("Wochenstd. ZK", Order = 14)]
    public int? WochenstdZK { get; set; }

    [Column("Jahrgang", Order = 15)]
    public string Jahrgang { get; set; } = "";

    /// <summary>
    /// The property is spelled Jahrgaenge for the column header "Jahrgänge".
    /// </summary>
    [Column("Jahrgänge", Order = 16)]
    public string Jahrgaenge { get; set; } = "";

    /// <summary>
    /// Here Fehlstd is an int?, whereas SchuelerFehlstunde stores its Fehlstd. column as a double?.
    /// </summary>
    [Column("Fehlstd.", Order = 17)]
    public int? Fehlstd { get; set; }

    [Column("unentsch. Fehlstd.", Order = 18)]
    public int? UnentschuldigteFehlstd { get; set; }

    #endregion
}
