/*
 * Maps SchuleMerkmale.dat rows. Unlike the other tables here, this record does not derive from
 * Schueler, and its single Required Merkmal column is at Order 0.
 */
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

#pragma warning disable CS0169
#pragma warning disable CA1002

namespace ZALVOTRO.School.SchILD.Schemas;

/// <summary>
///   Excel-Tabelle <c>SchuleMerkmale.dat</c>
/// </summary>
[Table("SchuleMerkmale.dat")]
public class SchuleMerkmal
{
    #region Generic Columns

    /// <summary>
    /// Required rejects the empty default in validation, so a valid row needs a non-empty Merkmal.
    /// </summary>
    [Required]
    [Column("Merkmal", Order = 0)]
    public string Merkmal { get; set; } = "";

    #endregion
}
