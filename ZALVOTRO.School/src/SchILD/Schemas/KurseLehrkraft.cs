/*
 * Maps one row of KurseLehrkraefte.dat. Each row carries a course name, year and section together
 * with a teacher, weekly hours and Jahrgang, at Order 0 to 5.
 */
namespace ZALVOTRO.School.SchILD.Schemas;

/// <summary>
/// Kurs-Lehrkraft-Liste für SchILD-SharePoint-Tabelle (KurseLehrkraefte.dat)
/// </summary>
[System.ComponentModel.DataAnnotations.Schema.Table("KurseLehrkraefte.dat")]
public class KurseLehrkraft
{
    [System.ComponentModel.DataAnnotations.Schema.Column(
        "KursBez", Order = 0)]
    public string KursBez { get; set; } = "";

    /// <summary>
    /// Jahr and Abschnitt are plain int here, unlike the nullable ones in Kurs, so an unset value
    /// reads as 0 rather than null.
    /// </summary>
    [System.ComponentModel.DataAnnotations.Schema.Column(
        "Jahr", Order = 1)]
    public int Jahr { get; set; }

    [System.ComponentModel.DataAnnotations.Schema.Column(
        "Abschnitt", Order = 2)]
    public int Abschnitt { get; set; }

    [System.ComponentModel.DataAnnotations.Schema.Column(
        "Lehrkraft", Order = 3)]
    public string Lehrkraft { get; set; } = "";

    [System.ComponentModel.DataAnnotations.Schema.Column(
        "Wochenstd", Order = 4)]
    public double Wochenstd { get; set; }

    [System.ComponentModel.DataAnnotations.Schema.Column(
        "Jahrgang", Order = 5)]
    public string Jahrgang { get; set; } = "";
}
