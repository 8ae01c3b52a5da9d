/*
 * Maps one row of Jahrgaenge.dat with three string columns at Order 0 to 2, all defaulting to
 * empty strings.
 */
namespace ZALVOTRO.School.SchILD.Schemas;

/// <summary>
/// Jahrgangsliste für SchILD-SharePoint-Tabelle (Jahrgaenge.dat)
/// </summary>
[System.ComponentModel.DataAnnotations.Schema.Table("Jahrgaenge.dat")]
public class Jahrgang
{
    /// <summary>
    /// InternKrz "A" with an empty StatistikKrz gives "A ()"; Trim drops outer blanks only.
    /// </summary>
    public override string ToString()
        => (InternKrz + " (" + StatistikKrz + ")").Trim();

    [System.ComponentModel.DataAnnotations.Schema.Column(
        "InternKrz", Order = 0)]
    public string InternKrz { get; set; } = "";

    [System.ComponentModel.DataAnnotations.Schema.Column(
        "StatistikKrz", Order = 1)]
    public string StatistikKrz { get; set; } = "";

    [System.ComponentModel.DataAnnotations.Schema.Column(
        "Gliederung", Order = 2)]
    public string Gliederung { get; set; } = "";
}
