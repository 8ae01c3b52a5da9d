/*
 * Maps SchuelerLELS.dat rows onto a Schueler-derived record, with Jahr and Abschnitt at Orders 3
 * and 4.
 */
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

#pragma warning disable CS0169
#pragma warning disable CA1002

namespace ZALVOTRO.School.SchILD.Schemas;

/// <summary>
///   Excel-Tabelle <c>SchuelerLELS.dat</c>
/// </summary>
[Table("SchuelerLELS.dat")]
public class SchuelerLELS : Schueler
{
    #region Generic Columns

    [Required]
    [Column("Jahr", Order = 3)]
    public int Jahr { get; set; }

    [Required]
    [Column("Abschnitt", Order = 4)]
    public int Abschnitt { get; set; }

    /// <summary>
    /// NotMapped gives Bemerkung no column position. It defaults to an empty string.
    /// </summary>
    [NotMapped]
    public string Bemerkung { get; set; } = "";

    #endregion
}
