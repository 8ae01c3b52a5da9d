/*
 * Maps one row of LehrkraefteLernplattformen.dat: four string columns at Order 0 to 3, all marked
 * Required. An object left with any of its default empty strings fails DataAnnotations validation.
 */
namespace ZALVOTRO.School.SchILD.Schemas;

/// <summary>
/// Einer Lehrkraft zugeordnete Ausstattung mit Lernplattform
/// für SchILD-SharePoint-Tabelle (LehrkraefteLernplattformen.dat)
/// </summary>
[System.ComponentModel.DataAnnotations.Schema.Table("LehrkraefteLernplattformen.dat")]
public class LehrkraftLernplattform
{
    /// <summary>
    /// The header is "Kürzel" with ü while the property is spelled Kuerzel; the attribute text
    /// names the column.
    /// </summary>
    [System.ComponentModel.DataAnnotations.Schema.Column(
        "Kürzel", Order = 0)]
    [System.ComponentModel.DataAnnotations.Required]
    public string Kuerzel { get; set; } = "";

    [System.ComponentModel.DataAnnotations.Schema.Column(
        "Lernplattform", Order = 1)]
    [System.ComponentModel.DataAnnotations.Required]
    public string Lernplattform { get; set; } = "";

    [System.ComponentModel.DataAnnotations.Schema.Column(
        "Benutzername", Order = 2)]
    [System.ComponentModel.DataAnnotations.Required]
    public string Benutzername { get; set; } = "";

    [System.ComponentModel.DataAnnotations.Schema.Column(
        "Initialkennwort", Order = 3)]
    [System.ComponentModel.DataAnnotations.Required]
    public string Initialkennwort { get; set; } = "";
}
