/*
 * Maps an Untis class to an ASD grade code (JahrgangASD) and a numeric KlassenStufe. TryAssign
 * takes the grade from the element's Stufe, or from an upper-school class name when Stufe is
 * blank. It normalizes the grade and stores it only if it is a key in the shared
 * JahrgängeDictionary. IsValidJahrgangASD reports whether an ASD grade applies, based on the
 * ignore flag and the plan's school type.
 */
using System.Diagnostics;
using System.Globalization;
using System.Runtime.InteropServices;
using System.Text.Json;
using System.Text.Json.Serialization;

using CommunityToolkit.Mvvm.ComponentModel;

using ZALVOTRO.Contracts;
using ZALVOTRO.School.NRW;
using ZALVOTRO.School.Untis;

namespace ZALVOTRO.UntisTool.Models;

/// <summary>
/// Eine Klasse zur Klassenzuweisung.
/// </summary>
[DebuggerDisplay("{ToString()}")]
public partial class KlassenMapping : UntisMapping<Klasse, string>
{
    /// <summary>
    /// Shared by all instances and set from outside this class. While it is null, TryAssign never
    /// sets JahrgangASD.
    /// </summary>
    [JsonIgnore]
    internal static IDictionary<string, string>? JahrgängeDictionary;

    /// <summary>
    /// Erstellt eine neue Instanz der <see cref="KlassenMapping"/>-Klasse.
    /// </summary>
    public KlassenMapping() { }

    /// <summary>
    /// Der Name der Klasse im System.
    /// </summary>
    public string Name { get { return Key; } set { Key = value; } }

    /// <summary>
    /// Der Name einer Ersatzklasse oder einer Klasse im Stundenplansystem.
    /// </summary>
    [JsonIgnore]
    public string Alias => UntisElement?.Alias ?? "";

    /// <summary>
    /// Der namentliche oder nummerische Jahrgang der Klasse.
    /// </summary>
    [JsonIgnore]
    public string Stufe => UntisElement?.Stufe ?? "";

    /// <summary>
    /// Der Langname bzw. die lesbare Bezeichnung der Klasse.
    /// </summary>
    [JsonIgnore]
    public ZALVOTRO.Core.AlphaNumString? Langname => (ZALVOTRO.Core.AlphaNumString?)PeriodicValue(UntisElement?.Langname);

    [ObservableProperty]
    [property: JsonPropertyName("KlassenStufe")]
    private KlassenStufe? klassenStufe;

    [ObservableProperty]
    [property: JsonPropertyName("ASD_Jahrgang")]
    private string? jahrgangASD;

    /// <inheritdoc/>
    public override void TryAssign(bool overrideExisting)
    {
        if (UntisElement is null)
        {
            throw new InvalidOperationException("Untis-Element nicht zugewiesen!");
        }
        base.TryAssign(overrideExisting);
        // Without override, the method stops early only when both values are already present.
        if (!overrideExisting && !string.IsNullOrWhiteSpace(JahrgangASD) && KlassenStufe.HasValue)
        {
            return;
        }
        string? stufe = UntisElement.Stufe;
        // The fallback accepts only the exact names EF, Q1, Q2, 11, 12 and 13.
        if (string.IsNullOrWhiteSpace(stufe) && UntisElement.AliasOrName is { } aliasOrName)
        {
            if (aliasOrName is "EF" or "Q1" or "Q2" or "11" or "12" or "13")
            {
                stufe = UntisElement.AliasOrName;
            }
        }
        if (stufe is not null)
        {
            if (int.TryParse(stufe, out var intStufe))
            {
                // Examples: "5" becomes "05", "11" becomes "EF", "13" becomes "Q2". "10" and
                // negative values are unchanged. A non-numeric value such as "EF" skips this step
                // entirely.
                stufe = intStufe switch
                {
                    > 9 => intStufe switch
                    {
                        11 => "EF",
                        12 => "Q1",
                        13 => "Q2",
                        _ => stufe
                    },
                    >= 0 => intStufe.ToString("D2", CultureInfo.InvariantCulture),
                    _ => stufe
                };
            }
            if (overrideExisting || string.IsNullOrWhiteSpace(JahrgangASD))
            {
                // An unknown grade leaves JahrgangASD as it was.
                if (JahrgängeDictionary is not null && JahrgängeDictionary.ContainsKey(stufe))
                {
                    JahrgangASD = stufe;
                }
            }
            if (overrideExisting || !KlassenStufe.HasValue)
            {
                // Uses the parsed integer rather than the rewritten string, so "11" can still set
                // KlassenStufe. A failed parse leaves intStufe at 0.
                if (intStufe.InRange(1, 13))
                {
                    KlassenStufe = (KlassenStufe?)intStufe;
                }
            }
        }
    }

    [ObservableProperty]
    private bool isIgnoredASD;

    [ObservableProperty]
    private bool isIgnoredUntStat;

    [JsonIgnore]
    public bool IsValidJahrgangASD
    {
        // Returns false when the class is ignored or no school type is known. It also returns
        // false for school types GY and GE.
        get
        {
            if (!IsIgnoredASD)
            {
                if (UntisElement?.Plan?.Schultyp is { } schultyp)
                {
                    return schultyp is not ("GY" or "GE");
                }
            }
            return false;
        }
    }
}
