/*
 * Maps one row of the Adressen.dat table to a plain object. The Table attribute names the file,
 * and each property's Column attribute carries the exact header text and a zero-based position
 * through Order, running from 0 to 13. Every column is a string initialised to an empty string, so
 * an unset field reads as "" rather than null.
 */
namespace ZALVOTRO.School.SchILD.Schemas;

/// <summary>
/// Adressliste für SchILD-SharePoint-Tabelle (Adressen.dat)
/// </summary>
[System.ComponentModel.DataAnnotations.Schema.Table("Adressen.dat")]
public class Adresse
{
    /// <summary>
    /// Trim strips outer blanks only. AdressArt "Betrieb", Name1 "Muster GmbH" and Name2 "" give
    /// "Betrieb: Muster GmbH " and then "Betrieb: Muster GmbH". With all three empty the colon
    /// survives and the result is ":".
    /// </summary>
    public override string ToString()
        => $"{AdressArt}: {Name1} {Name2}".Trim();

    /// <summary>
    /// Kategorie der Adresse.
    /// </summary>
    [System.ComponentModel.DataAnnotations.Schema.Column(
        "Adress-Art", Order = 0)]
    public string AdressArt { get; set; } = "";

    [System.ComponentModel.DataAnnotations.Schema.Column(
        "Name1", Order = 1)]
    public string Name1 { get; set; } = "";

    [System.ComponentModel.DataAnnotations.Schema.Column(
        "Name2", Order = 2)]
    public string Name2 { get; set; } = "";

    /// <summary>
    /// The header is "Straße" with ß while the property is spelled Strasse, so the column name
    /// comes from the attribute text, not from the property name.
    /// </summary>
    [System.ComponentModel.DataAnnotations.Schema.Column(
        "Straße", Order = 3)]
    public string Strasse { get; set; } = "";

    /// <summary>
    /// Postal codes stay strings, which keeps leading zeros such as in "01067" that a numeric type
    /// would drop.
    /// </summary>
    [System.ComponentModel.DataAnnotations.Schema.Column(
        "PLZ", Order = 4)]
    public string PLZ { get; set; } = "";

    [System.ComponentModel.DataAnnotations.Schema.Column(
        "Ort", Order = 5)]
    public string Ort { get; set; } = "";

    [System.ComponentModel.DataAnnotations.Schema.Column(
        "Telefonnr. 1", Order = 6)]
    public string Telefon1 { get; set; } = "";

    [System.ComponentModel.DataAnnotations.Schema.Column(
        "Telefonnr. 2", Order = 7)]
    public string Telefon2 { get; set; } = "";

    [System.ComponentModel.DataAnnotations.Schema.Column(
        "Fax", Order = 8)]
    public string Fax { get; set; } = "";

    [System.ComponentModel.DataAnnotations.Schema.Column(
        "E-Mail", Order = 9)]
    public string Email { get; set; } = "";

    /// <summary>
    /// Branche des Unternehmens dieser Adresse.
    /// </summary>
    [System.ComponentModel.DataAnnotations.Schema.Column(
        "Branche", Order = 10)]
    public string Branche { get; set; } = "";

    [System.ComponentModel.DataAnnotations.Schema.Column(
        "Bemerkungen", Order = 11)]
    public string Bemerkungen { get; set; } = "";

    /// <summary>
    /// SchILD-ID des SchILD-Datenbanksatzes dieser Adresse.
    /// </summary>
    [System.ComponentModel.DataAnnotations.Schema.Column(
        "SchILD-ID", Order = 12)]
    public string SchildID { get; set; } = "";

    [System.ComponentModel.DataAnnotations.Schema.Column(
        "Externe ID", Order = 13)]
    public string ExterneID { get; set; } = "";
}
