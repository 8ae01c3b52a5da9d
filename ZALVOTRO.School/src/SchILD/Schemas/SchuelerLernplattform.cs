/*
 * Maps SchuelerLernplattformen.dat rows onto a Schueler-derived record. Each row has a numeric ID,
 * a platform name, a user name and an initial password, all Required.
 */
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

#pragma warning disable CS0169
#pragma warning disable CA1002

namespace ZALVOTRO.School.SchILD.Schemas;

/// <summary>
///   Excel-Tabelle <c>SchuelerLernplattformen.dat</c>
/// </summary>
[Table("SchuelerLernplattformen.dat")]
public class SchuelerLernplattform : Schueler
{
    #region Generic Columns

    /// <summary>
    /// Required on an int always passes because an int is never null, so an unset Id is 0.
    /// </summary>
    [Required]
    [Column("ID", Order = 3)]
    public int Id { get; set; }

    [Required]
    [Column("Lernplattform", Order = 4)]
    public string Lernplattform { get; set; } = "";

    [Required]
    [Column("Benutzername", Order = 5)]
    public string Benutzername { get; set; } = "";

    /// <summary>
    /// As a Required string, Initialkennwort fails validation while it still holds its empty
    /// default.
    /// </summary>
    [Required]
    [Column("Initialkennwort", Order = 6)]
    public string Initialkennwort { get; set; } = "";

    #endregion
}
