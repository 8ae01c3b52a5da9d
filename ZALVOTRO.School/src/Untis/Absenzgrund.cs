using ZALVOTRO.Collections.ObjectModel;
using ZALVOTRO.Text.CSV;
using ZALVOTRO.Text.Json;

using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations.Schema;
using System.Diagnostics.CodeAnalysis;
using System.Text.Json.Serialization;

namespace ZALVOTRO.School.Untis;

/// <summary>
/// Beschreibt einen Grund für eine Abwesenheitsmeldung.
/// </summary>
[Table(FileName)]
public sealed class Absenzgrund(Stundenplan plan, string name) : Abstraction.NamedGlobalUntisElement(plan, name), IJsonInclusionPolicy
{
    /// <summary>
    /// Dateiname in WebUntis.
    /// </summary>
    public const string FileName = "GPU012.TXT";
    /// <summary>
    /// The setter rejects null, so HasFlag can call Contains without a null check.
    /// </summary>
    public string Kennzeichen { get; [param: DisallowNull] set; } = "";
    public string Langname { get; [param: DisallowNull] set; } = "";

    /// <summary>
    /// Only these properties are serialised; any other use case throws instead of falling back.
    /// </summary>
    static string[] IJsonInclusionPolicy.GetIncludedProperties(string useCase) => useCase switch
    {
        "Export" or "Import" =>
        [
            nameof(Name),
            nameof(Langname),
            nameof(Kennzeichen),
            nameof(Statistikkennzeichen),
        ],
        _ => throw new ArgumentOutOfRangeException(nameof(useCase))
    };
    public Statistikkennzeichen Statistikkennzeichen { get; set; }

    /// <summary>
    /// Cell order is Name, Langname, Kennzeichen, Statistikkennzeichen; Export writes the same
    /// order back.
    /// </summary>
    internal override void Import(ReadOnlySpan<string> cells)
    {
        base.TestCellCount(cells, 4);

        this.Name = cells[0];
        this.Langname = cells[1];
        this.Kennzeichen = cells[2];
        // Uses the explicit string conversion on Statistikkennzeichen; Export converts it back to
        // string.
        this.Statistikkennzeichen = (Statistikkennzeichen)cells[3];
    }

    internal override IEnumerable<string> Export(CSVLineSettings exportSettings)
    {
        // Yields exactly one line per reason.
        yield return new CSVLine(exportSettings)
            .Append(Name)
            .Append(Langname)
            .Append(Kennzeichen)
            .Append((string)Statistikkennzeichen)
            .ToString();
    }

    /// <summary>
    /// Hilfsmethode, um zu prüfen, ob ein bestimmtes Kennzeichen in einem Wert vorhanden ist.
    /// Kennzeichen müssen einzeln angegeben werden, d.h. das Prüfen auf mehrere Kennzeichen muss mit mehreren Aufrufen erfolgen.
    /// </summary>
    /// <param name="flag">Zu prüfendes Kennzeichen.</param>
    /// <returns>Boolscher Wert <c>true</c>, wenn das Kennzeichen im Wert vorhanden ist, sonst <c>false</c>.</returns>
    private bool HasFlag(char flag) => this.Kennzeichen.Contains(flag);

    /// <summary>
    /// Gibt an, ob das Kennzeichen 'Z' (Entfall zählen) gesetzt ist.
    /// </summary>
    [JsonIgnore]
    public bool IsEntfallZählen => HasFlag('Z');

    /// <summary>
    /// Gibt an, ob das Kennzeichen 'F' (Freisetzung nicht zählen) gesetzt ist.
    /// </summary>
    [JsonIgnore]
    public bool IsFreisetzungNichtZählen => HasFlag('F');

    /// <summary>
    /// Gibt an, ob der Absenzgrund nicht im Absenzenkopf aufgeführt ist.
    /// </summary>
    [JsonIgnore]
    public bool IsNichtInAbsenzkopf => HasFlag('A');
}
