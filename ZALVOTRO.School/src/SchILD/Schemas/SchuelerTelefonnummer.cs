/*
 * Maps SchuelerTelefonnummern.dat rows onto a Schueler-derived record. Each record holds one phone
 * number and its Art, both Required strings, at Orders 3 and 4.
 */
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

#pragma warning disable CS0169
#pragma warning disable CA1002

namespace ZALVOTRO.School.SchILD.Schemas;

/// <summary>
///   Excel-Tabelle <c>SchuelerTelefonnummern.dat</c>
/// </summary>
[Table("SchuelerTelefonnummern.dat")]
public class SchuelerTelefonnummer : Schueler
{
    #region Generic Columns

    /// <summary>
    /// The number is kept as a string, so leading zeros and separators survive.
    /// </summary>
    [Required]
    [Column("Telefonnr.", Order = 3)]
    public string Telefonnr { get; set; } = "";

    [Required]
    [Column("Art", Order = 4)]
    public string Art { get; set; } = "";

    #endregion
}
