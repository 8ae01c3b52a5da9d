/*
 * Maps one row of Faecher.dat. Besides its text columns it has typed ones: a single nullable
 * character for Unterrichtssprache and three nullable integers for the two sort orders and
 * Gewichtung. These can therefore be absent instead of defaulting to '\0' or 0.
 */
namespace ZALVOTRO.School.SchILD.Schemas;

/// <summary>
/// Fachliste für SchILD-SharePoint-Tabelle (Faecher.dat)
/// </summary>
[System.ComponentModel.DataAnnotations.Schema.Table("Faecher.dat")]
public class Fach
{
    /// <summary>
    /// There is no Trim here. InternKrz "D" and Bezeichnung "Deutsch" give "D - Deutsch", and two
    /// empty values give " - ".
    /// </summary>
    public override string ToString()
        => InternKrz + " - " + Bezeichnung;

    [System.ComponentModel.DataAnnotations.Schema.Column(
        "InternKrz", Order = 0)]
    public string InternKrz { get; set; } = "";

    [System.ComponentModel.DataAnnotations.Schema.Column(
        "StatistikKrz", Order = 1)]
    public string StatistikKrz { get; set; } = "";

    [System.ComponentModel.DataAnnotations.Schema.Column(
        "Bezeichnung", Order = 2)]
    public string Bezeichnung { get; set; } = "";

    [System.ComponentModel.DataAnnotations.Schema.Column(
        "BezeichnungZeugnis", Order = 3)]
    public string BezeichnungZeugnis { get; set; } = "";

    [System.ComponentModel.DataAnnotations.Schema.Column(
        "BezeichnungÜZeugnis", Order = 4)]
    public string BezeichnungÜbergangsZeugnis { get; set; } = "";

    /// <summary>
    /// A char? holds at most one character, so this column carries either a single character or no
    /// value at all.
    /// </summary>
    [System.ComponentModel.DataAnnotations.Schema.Column(
        "Unterrichtssprache", Order = 5)]
    public char? Unterrichtssprache { get; set; }

    [System.ComponentModel.DataAnnotations.Schema.Column(
        "Sortierung S1", Order = 6)]
    public int? SortierungS1 { get; set; }

    [System.ComponentModel.DataAnnotations.Schema.Column(
        "Sortierung S2", Order = 7)]
    public int? SortierungS2 { get; set; }

    [System.ComponentModel.DataAnnotations.Schema.Column(
        "Gewichtung", Order = 8)]
    public int? Gewichtung { get; set; }
}
