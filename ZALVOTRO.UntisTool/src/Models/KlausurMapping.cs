using System.ComponentModel;
using System.Text.Json.Serialization;

using CommunityToolkit.Mvvm.ComponentModel;
using ZALVOTRO.School.Untis;

namespace ZALVOTRO.UntisTool.Models;

/// <summary>
/// Eine Klasse zur Klausurzuweisung.
/// </summary>
public sealed partial class KlausurMapping : UntisMapping<Klausur, int>
{
    /// <summary>
    /// Returns null, not an empty string, when the exam has no element. An empty collection gives
    /// "".
    /// </summary>
    private static string? JoinCollection<T>(IEnumerable<T>? collection)
    {
        return collection is null ? null : string.Join(", ", collection);
    }

    /// <summary>
    /// Die Nummer dieser Klausur im Datenbestand.
    /// </summary>
    public int Number { get { return Key; } set { Key = value; } }

    /// <summary>
    /// Stored with the mapping. All other values are read live from the timetable exam and not
    /// serialized.
    /// </summary>
    [ObservableProperty]
    [DefaultValue(false)]
    private bool isNeutral;

    /// <summary>
    /// Der Name der Klausur.
    /// </summary>
    [JsonIgnore]
    public string? Name { get => UntisElement?.Name; }

    /// <summary>
    /// Der Infotext der Klausur.
    /// </summary>
    [JsonIgnore]
    public string? Text { get => UntisElement?.Text; }

    /// <summary>
    /// Der Termin dieser Klausur.
    /// </summary>
    [JsonIgnore]
    public DateOnly? Datum => UntisElement?.Datum;

    /// <summary>
    /// Die Stunde (1-basiert), zu der diese Schulstunde beginnt.
    /// </summary>
    [JsonIgnore]
    public int? Von => UntisElement?.Hours.Start;

    /// <summary>
    /// Die Stunde (1-basiert), zu der diese Schulstunde endet.
    /// </summary>
    [JsonIgnore]
    public int? Bis => UntisElement?.Hours.End;

    /// <summary>
    /// Der Wert <see langword="true"/> signalisiert, dass diese Klausur im System aktiv ist.
    /// </summary>
    [JsonIgnore]
    public bool? IsAktiv => UntisElement?.IsActive;

    /// <summary>
    /// Die Unterrichte dieser Klausur.
    /// </summary>
    [JsonIgnore]
    public ICollection<Unterricht>? Unterrichte => UntisElement?.Unterrichte;

    /// <summary>
    /// Die durch Komma getrennten Kurse.
    /// </summary>
    [JsonIgnore]
    public string? Kurse => JoinCollection(UntisElement?.Kurse);

    /// <summary>
    /// Die durch Komma getrennten Lehrer.
    /// </summary>
    [JsonIgnore]
    public string? Lehrer => JoinCollection(UntisElement?.Lehrer);

    /// <summary>
    /// Die durch Komma getrennten Räume.
    /// </summary>
    [JsonIgnore]
    public string? Räume => JoinCollection(UntisElement?.Räume);

    /// <summary>
    /// Die durch Komma getrennten Klassen.
    /// </summary>
    [JsonIgnore]
    public string? Klassen => JoinCollection(UntisElement?.Klassen);
}
