/*
 * Maps SchuelerZeugnisBemerkungen.dat rows onto a Schueler-derived record. Jahr and Abschnitt are
 * Required, at Orders 3 and 4. The remark text is a NotMapped property.
 */
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

#pragma warning disable CS0169
#pragma warning disable CA1002

namespace ZALVOTRO.School.SchILD.Schemas;

/// <summary>
///   Excel-Tabelle <c>SchuelerZeugnisBemerkungen.dat</c>
/// </summary>
[Table("SchuelerZeugnisBemerkungen.dat")]
public class SchuelerZeugnisBemerkung : Schueler
{
    #region Generic Columns

    /// <summary>
    /// Required on an int always passes because an int is never null, so an unset Jahr is 0.
    /// </summary>
    [Required]
    [Column("Jahr", Order = 3)]
    public int Jahr { get; set; }

    [Required]
    [Column("Abschnitt", Order = 4)]
    public int Abschnitt { get; set; }

    [NotMapped]
    public string Bemerkung { get; set; } = "";

    #endregion
}
