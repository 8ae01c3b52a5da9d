/*
 * Maps one row of LehrkraefteLehraemter.dat with seven string columns at Order 0 to 6. The first
 * three carry Required and the last four do not.
 */
namespace ZALVOTRO.School.SchILD.Schemas;

/// <summary>
/// Lehrkraft-Lehramt-Liste für SchILD-SharePoint-Tabelle
/// (LehrkraefteLehraemter.dat)
/// </summary>
[System.ComponentModel.DataAnnotations.Schema.Table("LehrkraefteLehraemter.dat")]
public class LehrkraftLehramt
{
    /// <summary>
    /// RequiredAttribute, with its default AllowEmptyStrings of false, treats null, empty and
    /// whitespace-only strings as invalid. The initial "" therefore fails validation until a value
    /// is set. The attribute only takes effect when a validator checks the object.
    /// </summary>
    [System.ComponentModel.DataAnnotations.Schema.Column(
        "Lehrkraft", Order = 0)]
    [System.ComponentModel.DataAnnotations.Required]
    public string Lehrkraft { get; set; } = "";

    [System.ComponentModel.DataAnnotations.Schema.Column(
        "Lehramt", Order = 1)]
    [System.ComponentModel.DataAnnotations.Required]
    public string Lehramt { get; set; } = "";

    [System.ComponentModel.DataAnnotations.Schema.Column(
        "Anerkennung Lehramt", Order = 2)]
    [System.ComponentModel.DataAnnotations.Required]
    public string AnerkennungLehramt { get; set; } = "";

    /// <summary>
    /// Without Required, Lehrbefaehigung and the columns after it may stay empty and still pass
    /// validation.
    /// </summary>
    [System.ComponentModel.DataAnnotations.Schema.Column(
        "Lehrbefähigung", Order = 3)]
    public string Lehrbefaehigung { get; set; } = "";

    [System.ComponentModel.DataAnnotations.Schema.Column(
        "Anerkennung Lehrbef.", Order = 4)]
    public string AnerkennungLehrbef { get; set; } = "";

    [System.ComponentModel.DataAnnotations.Schema.Column(
        "Fachrichtung", Order = 5)]
    public string Fachrichtung { get; set; } = "";

    [System.ComponentModel.DataAnnotations.Schema.Column(
        "Anerkennung Fachr.", Order = 6)]
    public string AnerkennungFachr { get; set; } = "";
}
