/*
 * Imports one teacher allowance row. It links the row to a teacher and a reason, fetched from the
 * plan's collections or created there. The allowance is registered in the teacher's Anrechnungen.
 * Week value, year value, percentage, percent basis and a date range open at either end are stored
 * alongside.
 */
using System;
using System.ComponentModel.DataAnnotations.Schema;

using ZALVOTRO.Collections.ObjectModel;
using ZALVOTRO.Core;
using ZALVOTRO.School.Untis.Abstraction;

namespace ZALVOTRO.School.Untis;

/// <summary>
/// Beschreibt eine Anrechnung für Lehrkräfte.
/// </summary>
[Table(FileName)]
public class Anrechnung(Stundenplan plan, int number) : NumberedGlobalUntisElement(plan, number)
{
    /// <summary>
    /// Dateiname in WebUntis.
    /// </summary>
    public const string FileName = "GPU020.TXT";

    public string ForeignKey { get; private set; }
    public Statistikkennzeichen Statistik { get; private set; }
    public Lehrer Lehrer { get; private set; }
    public Anrechnungsgrund Grund { get; private set; }
    public double Wochenwert { get; private set; }
    /// <summary>
    /// Either end is null when its date cell yields null from ParseUntisDateOrNull.
    /// </summary>
    public NullableRange<DateOnly> Zeitbereich { get; private set; }
    public string Text { get; private set; }
    public double Jahreswert { get; private set; }
    public double Prozent { get; private set; }

    public ProzentBasis ProzentBasis { get; private set; }

    internal override void Import(ReadOnlySpan<string> cells)
    {
        // Cells 1 to 11 are read in order: foreign key, statistics code, teacher, reason, week
        // value, start, end, text, year value, percent and percent basis.
        base.TestCellCount(cells, 12);
        this.ForeignKey = cells[1];
        this.Statistik = (Statistikkennzeichen)cells[2];

        // An empty teacher cell leaves Lehrer unset, and the allowance is then added to no
        // teacher's list.
        if (!string.IsNullOrEmpty(cells[3]))
        {
            this.Lehrer = Plan.Lehrer.GetOrAdd(cells[3], kürzel => new Lehrer(this.Plan, kürzel));
            this.Lehrer.Anrechnungen.Add(this);
        }

        if (!string.IsNullOrEmpty(cells[4]))
        {
            this.Grund = Plan.Anrechnungsgründe.GetOrAdd(cells[4], kurzname => new Anrechnungsgrund(this.Plan, kurzname));
        }
        // Numbers are parsed with the invariant format provider, so "1.5" reads as one and a half
        // under every current culture.
        this.Wochenwert = cells[5].ParseOrDefault(System.Globalization.NumberFormatInfo.InvariantInfo);
        DateOnly? startDate = cells[6].ParseUntisDateOrNull();
        DateOnly? endDate = cells[7].ParseUntisDateOrNull();
        this.Zeitbereich = new NullableRange<DateOnly>(startDate, endDate);
        this.Text = cells[8];
        this.Jahreswert = cells[9].ParseOrDefault(System.Globalization.NumberFormatInfo.InvariantInfo);
        this.Prozent = cells[10].ParseOrDefault(System.Globalization.NumberFormatInfo.InvariantInfo); 
        // Only "U" and "S" are recognised; any other value, including an empty cell, falls back to
        // Unterricht just like "U".
        this.ProzentBasis = cells[11] switch
        {
            "U" => ProzentBasis.Unterricht,
            "S" => ProzentBasis.Jahressoll,
            _ => ProzentBasis.Unterricht
        };
    }

}
