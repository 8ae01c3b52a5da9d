/*
 * Maps SchuelerVermerke.dat rows onto a Schueler-derived record. Each has an optional Datum, a
 * Required VermerkArt and an unmapped Bemerkung.
 */
using System.ComponentModel;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

#pragma warning disable CS0169
#pragma warning disable CA1002

namespace ZALVOTRO.School.SchILD.Schemas;

/// <summary>
///   Excel-Tabelle <c>SchuelerVermerke.dat</c>
/// </summary>
[Table("SchuelerVermerke.dat")]
public class SchuelerVermerk : Schueler
{
    #region Generic Columns

    /// <summary>
    /// Datum is nullable, so an undated entry keeps null instead of DateOnly.MinValue.
    /// </summary>
    [Column("Datum", Order = 3)]
    [TypeConverter(typeof(DateOnlyConverter))]
    public DateOnly? Datum { get; set; }

    [Required]
    [Column("VermerkArt", Order = 4)]
    public string VermerkArt { get; set; } = "";

    /// <summary>
    /// NotMapped gives Bemerkung no column position, so its text is handled outside the column
    /// mapping.
    /// </summary>
    [NotMapped]
    public string Bemerkung { get; set; } = "";

    #endregion
}
