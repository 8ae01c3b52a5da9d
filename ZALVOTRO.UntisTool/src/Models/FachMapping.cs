/*
 * Maps an Untis subject to its school-side course data: subject, bilingual marker, course-type
 * code, course number and a statistics subject group. TryAssign first lets the base class assign,
 * then parses the element's alias-or-name with TryParseFach and copies the parsed parts into the
 * properties. Each property is filled only when it is empty, unless overrideExisting is set. The
 * subject group is then looked up from Fach in the ordered s_mapping table. Every subject check
 * goes through the shared static FächerDictionary, so while it is null no parse succeeds.
 */
using System.Diagnostics;
using System.Globalization;
using System.Text.Json.Serialization;

using CommunityToolkit.Mvvm.ComponentModel;

using ZALVOTRO.School.Untis;

namespace ZALVOTRO.UntisTool.Models;

/// <summary>
/// Eine Klasse zum Abbilden einer persönliche Fachzuweisung.
/// </summary>
[DebuggerDisplay("{GetDebuggerDisplay(),nq}")]
public partial class FachMapping : UntisMapping<Fach, string>
{
    private string GetDebuggerDisplay() => $"{Name} => {Fach}";

    /// <summary>
    /// Shared by all instances and set from outside this class. Lookups here always pass
    /// upper-cased subject names.
    /// </summary>
    [JsonIgnore]
    internal static IDictionary<string, string>? FächerDictionary;

    /// <summary>
    /// Erstellt eine neue Instanz der <see cref="FachMapping"/>-Klasse.
    /// </summary>
    public FachMapping() { }

    /// <summary>
    /// Der Name des Fachs im System.
    /// </summary>
    public string Name { get { return Key; } set { Key = value; } }

    /// <summary>
    /// Der Langname oder die Bezeichnung des Fachs im System.
    /// </summary>
    [JsonIgnore]
    public string? Langname => UntisElement?.Langname ?? null;

    private string? fach;

    /// <summary>
    /// Der Name des Fachs an der Schule.
    /// </summary>
    public string? Fach { get => fach; set => SetProperty(ref fach, value); }

    [ObservableProperty]
    private string? kursart;

    [ObservableProperty]
    private string? bilingual;

    [ObservableProperty]
    private int? nummer;

    [JsonIgnore]
    public string? Alias => UntisElement?.Alias ?? null;

    /// <summary>
    /// Filled by TryAssign from s_mapping; the JSON name differs from the property name.
    /// </summary>
    [ObservableProperty]
    [property: JsonPropertyName("UntStat_Fachgruppe")]
    private int? untStatFachgruppe;

    [ObservableProperty]
    private bool isIgnoredASD;

    [ObservableProperty]
    private bool isIgnoredLBV;

    [ObservableProperty]
    private bool isIgnoredUntStat;

    /// <summary>
    /// Tries three shapes in order: the whole name as a dictionary key, a VX/PX/ZX prefix, then the
    /// positional layout. In the positional layout, chars 0–1 are the subject, char 2 is the
    /// bilingual marker, char 3 is the type letter and the rest is the number. Example "M  G2":
    /// bilingual " ", type 'G' gives "71", subject "M" after trimming, number 2. A true result also
    /// needs that subject in FächerDictionary.
    /// </summary>
    private static bool TryParseFach(string untisFach, out string kursFach, out string kursBilingual, out string? kursArt, out int kursNummer)
    {
        ArgumentNullException.ThrowIfNull(untisFach);
        untisFach = untisFach.ToUpper(CultureInfo.CurrentCulture);
        kursFach = "";
        kursBilingual = "";
        kursArt = null;
        kursNummer = 0;
        // A full-name match returns with bilingual empty, type null and number 0.
        if (FächerDictionary is not null && FächerDictionary.ContainsKey(untisFach))
        {
            kursFach = untisFach;
            return true;
        }
        // Names shorter than three characters can only match through the dictionary check above.
        if (untisFach.Length < 3)
        {
            return false;
        }
        else if (untisFach is { Length: >= 3 } and [ 'V', 'X', .. ])
        {
            var fach = untisFach[2];
            kursArt = "77";
            kursFach = fach.ToString();
            return IsValidFach(kursFach);
        }
        else if (untisFach is { Length: >= 3 } and [ 'P', 'X', .. ])
        {
            var fach = untisFach[2];
            kursArt = "78";
            kursFach = fach.ToString();
            return IsValidFach(kursFach);
        }
        else if (untisFach is { Length: >= 3 } and [ 'Z', 'X', .. ])
        {
            var fach = untisFach[2];
            kursArt = "76";
            kursFach = fach.ToString();
            return IsValidFach(kursFach);
        }
        // The positional layout needs a type letter at index 3, so it requires at least four
        // characters.
        if (untisFach.Length < 4)
        {
            return false;
        }
        // A space counts as a valid marker and is kept as " ", which is not an empty string.
        var bilingual = untisFach[2];
        if (bilingual is not ' ' && !char.IsLetter(bilingual))
        {
            return false;
        }
        kursBilingual = bilingual.ToString();
        var untisArt = untisFach[3];
        kursArt = untisArt switch
        {
            'G' => "71",
            'L' => "72",
            'Z' => "76",
            'V' => "77",
            'P' => "78",
            _ => null
        };
        if (kursArt is null)
        {
            return false;
        }
        // Trimming lets a one-letter subject padded with a space, such as "M ", match the key "M".
        kursFach = untisFach[..2].Trim();
        if (!IsValidFach(kursFach))
        {
            kursFach = "";
            return false;
        }
        // A suffix is optional, and with exactly four characters the number stays 0. If the suffix
        // exists, all of it must parse as an integer.
        if (untisFach.Length > 4 && !int.TryParse(untisFach[4..], out kursNummer))
        {
            return false;
        }
        return true;
    }

    private static bool IsValidFach(string fach)
    {
        return FächerDictionary is not null && FächerDictionary.ContainsKey(fach.ToUpper(CultureInfo.CurrentCulture));
    }

    /// <inheritdoc/>
    public override void TryAssign(bool overrideExisting)
    {
        // Needs an assigned UntisElement and stops after the base call when Periode is still null.
        // On a successful parse, a missing number becomes 0.
        if (UntisElement is null)
        {
            throw new InvalidOperationException("Untis-Element nicht zugewiesen!");
        }
        base.TryAssign(overrideExisting);
        if (Periode is null)
        {
            return;
        }
        if (TryParseFach(UntisElement.AliasOrName, out var kursFach, out var kursBilingual, out var kursArt, out var kursNummer))
        {
            if (overrideExisting || string.IsNullOrEmpty(Bilingual)) { Bilingual = kursBilingual; }
            if (overrideExisting || string.IsNullOrEmpty(Fach)) { Fach = kursFach; }
            if (overrideExisting || string.IsNullOrEmpty(Kursart)) { Kursart = kursArt; }
            if (overrideExisting || !Nummer.HasValue) { Nummer = kursNummer; }
        }
        // Runs even when parsing failed, so a Fach that was already set still gets its group.
        if (!string.IsNullOrEmpty(Fach))
        {
            if (overrideExisting || !UntStatFachgruppe.HasValue) { UntStatFachgruppe = ConvertFachToUntStatFachgruppe(Fach.ToUpperInvariant()); }
        }
    }

    private static readonly HashSet<string> s_mathematikFächer = ["M"];
    private static readonly HashSet<string> s_deutschFächer = ["D"];
    private static readonly HashSet<string> s_andereFremdsprachen_Fächer = ["E", "E5", "E6", "E7", "F", "F5", "F6", "F7", "F8", "L", "L5", "L6", "L7", "L8", "S", "S0", "S5", "S6", "S7", "S8"];
    private static readonly HashSet<string> s_sachunterricht_Fächer = ["​​​‌‌​​​⁠​‌⁠​​‌‌⁠​‌‌​​⁠​​⁠​⁠⁠​​⁠​⁠‌​​​⁠​​‌⁠​​‌⁠‌⁠​‌​‌​‌⁠‌‌‌​⁠‌​‌‌⁠​‌​‌​‌‌‌‌​​⁠‌‌​​​⁠‌⁠​​​‌‌​⁠‌​‌⁠​​‌‌​​‌​‌‌​⁠‌‌​‌​​‌⁠​‌​​‌‌⁠​⁠​⁠​⁠4"];
    private static readonly HashSet<string> s_naturwissenschafts_Fächer = ["PH", "CH", "BI", "IF", "NW"];
    private static readonly HashSet<string> s_gesellschaftslehre_Fächer = ["EK", "GE", "PK", "GP", "GW", "GL", "PÖ", "SW"];
    private static readonly HashSet<string> s_musik_kunst_Fächer = ["MU", "KU", "CO"];
    private static readonly HashSet<string> s_religion_philosophie_Fächer = ["ER", "KR", "PP", "PL"];
    private static readonly HashSet<string> s_sport_Fächer = ["SP"];
    private static readonly HashSet<string> s_förderunterricht_Fächer = ["FU", "FUF", "FFU", "SPFU", "KMFÖ", "VSU", "FUK", "AGK", "FUT"];
    /// <summary>
    /// Scanned in array order, and the first set containing the subject gives the group number.
    /// </summary>
    private static readonly (int UntStatFachgruppe, HashSet<string> Fächer)[] s_mapping =
    [
        (1, s_mathematikFächer),
        (2, s_deutschFächer),
        (3, s_andereFremdsprachen_Fächer),
        (4, s_sachunterricht_Fächer),
        (5, s_naturwissenschafts_Fächer),
        (6, s_gesellschaftslehre_Fächer),
        (7, s_musik_kunst_Fächer),
        (8, s_religion_philosophie_Fächer),
        (9, s_sport_Fächer),
        (10, s_förderunterricht_Fächer)
    ];

    /// <summary>
    /// Returns the group of the first matching set, or null when no set matches. For example "PH"
    /// gives 5 and "SP" gives 9.
    /// </summary>
    private static int? ConvertFachToUntStatFachgruppe(string fach)
    {
        ArgumentNullException.ThrowIfNull(fach);

        foreach (var (untStatFachgruppe, fächer) in s_mapping)
        {
            if (fächer.Contains(fach))
            {
                return untStatFachgruppe;
            }
        }
        return null;
    }
}
