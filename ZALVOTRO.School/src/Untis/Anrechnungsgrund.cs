/*
 * Holds an allowance reason that is read from and written back to a four-cell row: name, foreign
 * key, long name and description name. The description is linked through the plan's
 * Beschreibungen. Export writes the cells in the same order that Import reads them.
 */
using ZALVOTRO.Collections.ObjectModel;
using ZALVOTRO.Text.CSV;
using ZALVOTRO.Text.Json;

using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations.Schema;
using System.Linq;

namespace ZALVOTRO.School.Untis;

/// <summary>
/// Beschreibt einen Grund für eine Anrechnung.
/// </summary>
[Table(FileName)]
public sealed class Anrechnungsgrund(Stundenplan plan, string name) : Abstraction.NamedGlobalUntisElement(plan, name), IJsonInclusionPolicy
{
    /// <summary>
    /// Dateiname in WebUntis.
    /// </summary>
    public const string FileName = "GPU021.TXT";
    public string Langname { get; set; } = "";

    /// <summary>
    /// For the Export and Import use cases the listed properties are Name, Langname and
    /// Beschreibung, leaving out ForeignKey; any other use case string throws
    /// ArgumentOutOfRangeException.
    /// </summary>
    static string[] IJsonInclusionPolicy.GetIncludedProperties(string useCase) => useCase switch
    {
        "Export" or "Import" =>
        [
            nameof(Name),
            nameof(Langname),
            nameof(Beschreibung)
        ],
        _ => throw new ArgumentOutOfRangeException(nameof(useCase))
    };
    public string ForeignKey { get; set; }
    public Beschreibung Beschreibung { get; set; }

    internal override void Import(ReadOnlySpan<string> cells)
    {
        base.TestCellCount(cells, 4);
        this.Name = cells[0];
        this.ForeignKey = cells[1];
        this.Langname = cells[2];

        // An empty description cell resets Beschreibung to null instead of keeping an earlier
        // value.
        this.Beschreibung = !string.IsNullOrEmpty(cells[3]) ? Plan.Beschreibungen.GetOrAdd(cells[3], name => new Beschreibung(this.Plan, name)) : null;
    }

    internal override IEnumerable<string> Export(CSVLineSettings exportSettings)
    {
        // A null Beschreibung is written as an empty fourth cell, which Import turns back into
        // null, so the row survives a round trip.
        yield return new CSVLine(exportSettings)
            .Append(this.Name)
            .Append(this.ForeignKey)
            .Append(this.Langname)
            .Append(this.Beschreibung?.Name ?? "")
            .ToString();
    }
}
