/*
 * Maps SchuelerGSDaten.dat rows onto a Schueler-derived record. The record holds ten subject
 * columns kept as strings, three nullable averages, and class and teacher fields. No column is
 * Required, and Order runs from 3 to 19 without gaps.
 */
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

#pragma warning disable CS0169
#pragma warning disable CA1002

namespace ZALVOTRO.School.SchILD.Schemas;

/// <summary>
///   Excel-Tabelle <c>SchuelerGSDaten.dat</c>
/// </summary>
[Table("SchuelerGSDaten.dat")]
public class SchuelerGSDaten : Schueler
{
    #region Generic Columns

    /// <summary>
    /// Subject grades stay raw strings, so no numeric parsing or range check happens here. An empty
    /// string is the default.
    /// </summary>
    [Column("Sprachgebrauch", Order = 3)]
    public string Sprachgebrauch { get; set; } = "";

    [Column("Lesen", Order = 4)]
    public string Lesen { get; set; } = "";

    [Column("Rechtschreiben", Order = 5)]
    public string Rechtschreiben { get; set; } = "";

    [Column("Sachunterricht", Order = 6)]
    public string Sachunterricht { get; set; } = "";

    [Column("Mathematik", Order = 7)]
    public string Mathematik { get; set; } = "";

    [Column("Englisch", Order = 8)]
    public string Englisch { get; set; } = "";

    [Column("KunstTextil", Order = 9)]
    public string KunstTextil { get; set; } = "";

    [Column("Musik", Order = 10)]
    public string Musik { get; set; } = "";

    [Column("Sport", Order = 11)]
    public string Sport { get; set; } = "";

    [Column("Religion", Order = 12)]
    public string Religion { get; set; } = "";

    /// <summary>
    /// The three averages are nullable doubles, so a missing value stays null instead of turning
    /// into 0.
    /// </summary>
    [Column("Durchschnittsnote_Sprache", Order = 13)]
    public double? DurchschnittsnoteSprache { get; set; }

    [Column("Durchschnittsnote_Einfach", Order = 14)]
    public double? DurchschnittsnoteEinfach { get; set; }

    [Column("Durchschnittsnote_Gewichtet", Order = 15)]
    public double? DurchschnittsnoteGewichtet { get; set; }

    [Column("Anrede_Klassenlehrer", Order = 16)]
    public string AnredeKlassenlehrer { get; set; } = "";

    [Column("Klassenlehrer", Order = 17)]
    public string Klassenlehrer { get; set; } = "";

    /// <summary>
    /// Klasse comes late here, at Order 18, whereas SchuelerFehlstunde places it at Order 3.
    /// </summary>
    [Column("Klasse", Order = 18)]
    public string Klasse { get; set; } = "";

    [Column("Geschwisterkind", Order = 19)]
    public string Geschwisterkind { get; set; } = "";

    #endregion
}
