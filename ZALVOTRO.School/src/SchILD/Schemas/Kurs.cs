/*
 * Maps one row of Kurse.dat with fourteen columns at Order 0 to 13. Text columns default to empty
 * strings. Numeric columns mix nullable and non-nullable types: Jahr, Abschnitt, Schulnr and the
 * two other hour columns can be absent, while Wochenstd always holds a number, 0 if never set.
 */
namespace ZALVOTRO.School.SchILD.Schemas;

/// <summary>
/// Kursliste für SchILD-SharePoint-Tabelle (Kurse.dat)
/// </summary>
[System.ComponentModel.DataAnnotations.Schema.Table("Kurse.dat")]
public class Kurs
{
    /// <summary>
    /// KursBez "M-GK1" with Fach "M" gives "M-GK1 (M)". Fach here is the subject text from the row,
    /// not a Fach object.
    /// </summary>
    public override string ToString()
        => (KursBez + " (" + Fach + ")").Trim();

    [System.ComponentModel.DataAnnotations.Schema.Column(
        "KursBez", Order = 0)]
    public string KursBez { get; set; } = "";

    [System.ComponentModel.DataAnnotations.Schema.Column(
        "Klasse", Order = 1)]
    public string Klasse { get; set; } = "";

    [System.ComponentModel.DataAnnotations.Schema.Column(
        "Jahr", Order = 2)]
    public int? Jahr { get; set; }

    [System.ComponentModel.DataAnnotations.Schema.Column(
        "Abschnitt", Order = 3)]
    public int? Abschnitt { get; set; }

    [System.ComponentModel.DataAnnotations.Schema.Column(
        "Jahrgang", Order = 4)]
    public string Jahrgang { get; set; } = "";

    [System.ComponentModel.DataAnnotations.Schema.Column(
        "Fach", Order = 5)]
    public string Fach { get; set; } = "";

    [System.ComponentModel.DataAnnotations.Schema.Column(
        "Kursart", Order = 6)]
    public string Kursart { get; set; } = "";

    /// <summary>
    /// Declared as double rather than int, so fractional weekly hours such as 1.5 fit. Unlike the
    /// hour columns below, it has no null state.
    /// </summary>
    [System.ComponentModel.DataAnnotations.Schema.Column(
        "Wochenstd.", Order = 7)]
    public double Wochenstd { get; set; }

    [System.ComponentModel.DataAnnotations.Schema.Column(
        "Wochenstd. KL", Order = 8)]
    public double? WochenstdLehrer { get; set; }

    [System.ComponentModel.DataAnnotations.Schema.Column(
        "Kursleiter", Order = 9)]
    public string Lehrer { get; set; } = "";

    [System.ComponentModel.DataAnnotations.Schema.Column(
        "Epochenunterricht", Order = 10)]
    public string Epochenunterricht { get; set; } = "";

    [System.ComponentModel.DataAnnotations.Schema.Column(
        "Schulnr.", Order = 11)]
    public int? Schulnr { get; set; }

    [System.ComponentModel.DataAnnotations.Schema.Column(
        "Wochenstd. ZK", Order = 12)]
    public double? WochenstdZusatz { get; set; }

    [System.ComponentModel.DataAnnotations.Schema.Column(
        "Zusatzkraft", Order = 13)]
    public string Zusatzkraft { get; set; } = "";
}
