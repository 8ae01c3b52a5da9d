/*
 * Maps one row of SchuelerFachBemerkungen.dat onto a Schueler-derived record. Its required columns
 * are Jahr, Abschnitt and Fach, placed at Orders 3 to 5.
 */
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

#pragma warning disable CS0169
#pragma warning disable CA1002

namespace ZALVOTRO.School.SchILD.Schemas;

/// <summary>
///   Excel-Tabelle <c>SchuelerFachBemerkungen.dat</c>
/// </summary>
[Table("SchuelerFachBemerkungen.dat")]
public class SchuelerFachBemerkung : Schueler
{
    #region Generic Columns

    /// <summary>
    /// Required on a non-nullable int always passes validation because an int is never null, so an
    /// unset Jahr is simply 0.
    /// </summary>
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
    /// NotMapped gives Bemerkung no column position, so its text is set and read outside the column
    /// mapping.
    /// </summary>
    [NotMapped]
    public string Bemerkung { get; set; } = "";

    #endregion
}
