/*
 * Maps rows of SchuelerFehlstunden.dat onto a Schueler-derived record. Column position follows
 * Order, not declaration order: Klasse sits at Order 3, ahead of Jahr and Abschnitt at 4 and 5.
 * Datum is read through DateOnlyConverter. The lesson range and the hour count are nullable, so
 * empty cells can stay null.
 */
using System.ComponentModel;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

#pragma warning disable CS0169
#pragma warning disable CA1002

namespace ZALVOTRO.School.SchILD.Schemas;

/// <summary>
///   Excel-Tabelle <c>SchuelerFehlstunden.dat</c>
/// </summary>
[Table("SchuelerFehlstunden.dat")]
public class SchuelerFehlstunde : Schueler
{
    #region Generic Columns

    [Required]
    [Column("Jahr", Order = 4)]
    public int Jahr { get; set; }

    [Required]
    [Column("Abschnitt", Order = 5)]
    public int Abschnitt { get; set; }

    /// <summary>
    /// Declared after Jahr and Abschnitt but ordered before them, at position 3.
    /// </summary>
    [Required]
    [Column("Klasse", Order = 3)]
    public string Klasse { get; set; } = "";

    /// <summary>
    /// Datum is a non-nullable DateOnly, so an unset value holds DateOnly.MinValue rather than
    /// null, and Required never rejects it.
    /// </summary>
    [Required]
    [TypeConverter(typeof(DateOnlyConverter))]
    [Column("Datum", Order = 6)]
    public DateOnly Datum { get; set; }

    [Column("Fach", Order = 7)]
    public string Fach { get; set; } = "";

    [Column("von_Std.", Order = 8)]
    public int? VonStd { get; set; }

    [Column("bis_Std.", Order = 9)]
    public int? BisStd { get; set; }

    /// <summary>
    /// A double, unlike the int lesson bounds, so fractional hour counts fit.
    /// </summary>
    [Column("Fehlstd.", Order = 10)]
    public double? Fehlstd { get; set; }

    [Column("Entschuldigt", Order = 11)]
    public string Entschuldigt { get; set; } = "";

    [Column("Lehrkraft", Order = 12)]
    public string Lehrkraft { get; set; } = "";

    #endregion
}
