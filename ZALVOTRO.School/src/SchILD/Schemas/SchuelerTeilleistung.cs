/*
 * Maps SchuelerTeilleistungen.dat rows onto a Schueler-derived record. Jahr, Abschnitt, Fach,
 * Datum, Teilleistung and Note are Required, while Bemerkung and Lehrkraft are optional. Unlike in
 * the remark tables, Bemerkung is a mapped column here, at Order 9.
 */
using System.ComponentModel;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

#pragma warning disable CS0169
#pragma warning disable CA1002

namespace ZALVOTRO.School.SchILD.Schemas;

/// <summary>
///   Excel-Tabelle <c>SchuelerTeilleistungen.dat</c>
/// </summary>
[Table("SchuelerTeilleistungen.dat")]
public class SchuelerTeilleistung : Schueler
{
    #region Generic Columns

    [Required]
    [Column("Jahr", Order = 3)]
    public int Jahr { get; set; }

    [Required]
    [Column("Abschnitt", Order = 4)]
    public int Abschnitt { get; set; }

    [Required]
    [Column("Fach", Order = 5)]
    public string Fach { get; set; } = "";

    /// <summary>
    /// Datum is a non-nullable DateOnly, so an unset value is DateOnly.MinValue. Required passes
    /// for it because a struct is never null.
    /// </summary>
    [Required]
    [TypeConverter(typeof(DateOnlyConverter))]
    [Column("Datum", Order = 6)]
    public DateOnly Datum { get; set; }

    [Required]
    [Column("Teilleistung", Order = 7)]
    public string Teilleistung { get; set; } = "";

    /// <summary>
    /// Note is text and Required, so an empty grade fails validation.
    /// </summary>
    [Required]
    [Column("Note", Order = 8)]
    public string Note { get; set; } = "";

    [Column("Bemerkung", Order = 9)]
    public string Bemerkung { get; set; } = "";

    [Column("Lehrkraft", Order = 10)]
    public string Lehrkraft { get; set; } = "";

    #endregion
}
