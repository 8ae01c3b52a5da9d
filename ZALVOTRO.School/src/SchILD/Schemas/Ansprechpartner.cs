/*
 * Maps one row of Ansprechpartner.dat, with nine string columns at Order 0 to 8, each defaulting
 * to an empty string. The last two columns hold identifiers under the headers "SchILD-Adress-ID"
 * and "externe Adress-ID".
 */
namespace ZALVOTRO.School.SchILD.Schemas;

/// <summary>
/// Ansprechpartnerliste für SchILD-SharePoint-Tabelle (Ansprechpartner.dat)
/// </summary>
[System.ComponentModel.DataAnnotations.Schema.Table("Ansprechpartner.dat")]
public class Ansprechpartner
{
    /// <summary>
    /// Trim affects outer blanks only, so the comma and the parentheses always remain. Nachname
    /// "Meier", Vorname "Anna" and an empty Abteilung give "Meier, Anna ()".
    /// </summary>
    public override string ToString()
        => $"{Nachname}, {Vorname} ({Abteilung})".Trim();

    /// <summary>
    /// The file's header here is "Name", mapped to the property Nachname; the header text in the
    /// attribute, not the property name, identifies the column.
    /// </summary>
    [System.ComponentModel.DataAnnotations.Schema.Column(
        "Name", Order = 0)]
    public string Nachname { get; set; } = "";

    [System.ComponentModel.DataAnnotations.Schema.Column(
        "Vorname", Order = 1)]
    public string Vorname { get; set; } = "";

    [System.ComponentModel.DataAnnotations.Schema.Column(
        "Anrede", Order = 2)]
    public string Anrede { get; set; } = "";

    [System.ComponentModel.DataAnnotations.Schema.Column(
        "akad. Titel", Order = 3)]
    public string Titel { get; set; } = "";

    [System.ComponentModel.DataAnnotations.Schema.Column(
        "Telefon", Order = 4)]
    public string Telefon { get; set; } = "";

    [System.ComponentModel.DataAnnotations.Schema.Column(
        "E-Mail", Order = 5)]
    public string Email { get; set; } = "";

    [System.ComponentModel.DataAnnotations.Schema.Column(
        "Abteilung", Order = 6)]
    public string Abteilung { get; set; } = "";

    /// <summary>
    /// SchILD-ID des SchILD-Datenbanksatzes dieses Ansprechpartners.
    /// </summary>
    [System.ComponentModel.DataAnnotations.Schema.Column(
        "SchILD-Adress-ID", Order = 7)]
    public string SchildAdressID { get; set; } = "";

    [System.ComponentModel.DataAnnotations.Schema.Column(
        "externe Adress-ID", Order = 8)]
    public string ExterneAdressID { get; set; } = "";
}
