/*
 * Maps one row of Klassen.dat: ten string columns at Order 0 to 9, each initialised to an empty
 * string, with no typed or nullable fields. References such as Jahrgang, Folgeklasse and
 * Klassenlehrer are kept as plain text, and nothing in this type checks them against other tables.
 */
namespace ZALVOTRO.School.SchILD.Schemas;

/// <summary>
/// Klassenliste für SchILD-SharePoint-Tabelle (Klassen.dat)
/// </summary>
[System.ComponentModel.DataAnnotations.Schema.Table("Klassen.dat")]
public class Klasse
{
    /// <summary>
    /// Shows the internal name with the Jahrgang text in parentheses. InternBez "5a" and Jahrgang
    /// "05" give "5a (05)", and an empty Jahrgang gives "5a ()".
    /// </summary>
    public override string ToString()
        => (InternBez + " (" + Jahrgang + ")").Trim();

    [System.ComponentModel.DataAnnotations.Schema.Column(
        "InternBez", Order = 0)]
    public string InternBez { get; set; } = "";

    [System.ComponentModel.DataAnnotations.Schema.Column(
        "StatistikBez", Order = 1)]
    public string StatistikBez { get; set; } = "";

    [System.ComponentModel.DataAnnotations.Schema.Column(
        "SonstigeBez", Order = 2)]
    public string SonstigeBez { get; set; } = "";

    [System.ComponentModel.DataAnnotations.Schema.Column(
        "Jahrgang", Order = 3)]
    public string Jahrgang { get; set; } = "";

    /// <summary>
    /// Folgeklasse is only text naming another class; this type does not check that such a class
    /// exists.
    /// </summary>
    [System.ComponentModel.DataAnnotations.Schema.Column(
        "Folgeklasse", Order = 4)]
    public string Folgeklasse { get; set; } = "";

    [System.ComponentModel.DataAnnotations.Schema.Column(
        "Klassenlehrer", Order = 5)]
    public string Klassenlehrer { get; set; } = "";

    [System.ComponentModel.DataAnnotations.Schema.Column(
        "OrgForm", Order = 6)]
    public string OrgForm { get; set; } = "";

    [System.ComponentModel.DataAnnotations.Schema.Column(
        "Klassenart", Order = 7)]
    public string Klassenart { get; set; } = "";

    [System.ComponentModel.DataAnnotations.Schema.Column(
        "Gliederung", Order = 8)]
    public string Gliederung { get; set; } = "";

    [System.ComponentModel.DataAnnotations.Schema.Column(
        "Fachklasse", Order = 9)]
    public string Fachklasse { get; set; } = "";
}
