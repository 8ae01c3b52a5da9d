/*
 * Maps SchuelerMerkmale.dat rows onto a Schueler-derived record that adds one Required Merkmal
 * column at Order 3.
 */
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

#pragma warning disable CS0169
#pragma warning disable CA1002

namespace ZALVOTRO.School.SchILD.Schemas;

/// <summary>
///   Excel-Tabelle <c>SchuelerMerkmale.dat</c>
/// </summary>
[Table("SchuelerMerkmale.dat")]
public class SchuelerMerkmal : Schueler
{
    #region Generic Columns

    /// <summary>
    /// Required rejects the empty default in validation, so a valid row needs a non-empty Merkmal.
    /// </summary>
    [Required]
    [Column("Merkmal", Order = 3)]
    public string Merkmal { get; set; } = "";

    #endregion
}
