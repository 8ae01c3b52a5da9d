using ZALVOTRO.School.Untis.Abstraction;

using System;
using System.ComponentModel.DataAnnotations.Schema;

namespace ZALVOTRO.School.Untis;

/// <summary>
/// Beschreibt eine Abteilung.
/// </summary>
[Table(FileName)]
public class Abteilung(Stundenplan plan, string name) : NamedGlobalUntisElement(plan, name)
{
    /// <summary>
    /// Dateiname in WebUntis.
    /// </summary>
    public const string FileName = "GPU007.TXT";

    /// <summary>
    /// Gibt den Langnamen der Abteilung zurück.
    /// </summary>
    public string Langname { get; private set; }

    internal override void Import(ReadOnlySpan<string> cells)
    {
        // Name is cell 0 and set by the constructor; only the long name is read here.
        base.TestCellCount(cells, 2);
        this.Langname = cells[1];
    }

    /// <summary>
    /// Falls back to an empty string when Langname was never imported.
    /// </summary>
    public override string ToString() => this.Langname ?? string.Empty;

}
