/*
 * Models a named lesson sequence per period, read from and written to GPU019.TXT. Each imported
 * line sets the kind and weekly hours and adds one lesson by number from the current period, so a
 * sequence of several lessons is built over several lines. Export writes the sequence back as one
 * line per lesson.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel.DataAnnotations.Schema;
using System.Globalization;
using System.Linq;

using ZALVOTRO.Collections;
using ZALVOTRO.Core;
using ZALVOTRO.School.Untis.Abstraction;
using ZALVOTRO.Text.CSV;

namespace ZALVOTRO.School.Untis;

[Table(FileName)]
public class Unterrichtsfolge : NamedPeriocUntisElement
{
    public const string FileName = "GPU019.TXT";

    #region Constructors
    public Unterrichtsfolge(Stundenplan plan, string name) : base(plan, name)
    {
    }
    #endregion Constructors

    #region Public properties

    public UnterrichtsfolgenArt Art { get; set; }
    public double Wochenstunden {  get; set; }
    public ICollection<Unterricht> Unterrichte { get; } = new ObservableCollection<Unterricht>();

    public IEnumerable<Klasse> Klassen => this.Unterrichte.SelectMany(u => u.Klassen).Distinct();
    public IEnumerable<Fach> Fächer => this.Unterrichte.SelectMany(u => u.Fächer).Distinct();
    #endregion Public properties


    internal override void Import(ReadOnlySpan<string> cells)
    {
        TestCellCount(cells, 6);

        var period = this.CurrentPeriod;
        // The number is cast without a range check, so a value outside the defined kinds is kept
        // as that number; an unparsable cell leaves the kind unchanged.
        if (int.TryParse(cells[1], NumberStyles.Integer, CultureInfo.InvariantCulture, out var iArt))
        {
            this.Art = (UnterrichtsfolgenArt)iArt;
        }

        if (double.TryParse(cells[2], NumberStyles.Float, CultureInfo.InvariantCulture, out var wochenstunden))
        {
            this.Wochenstunden = wochenstunden;
        }

        if (int.TryParse(cells[3], out var iUnterrichtNummer))
        {
            // The lesson is resolved in the period read above; a null result, or a non-numeric
            // cell, adds nothing.
            var unterricht = period.Unterrichte.FindOrCreateOrDefault(iUnterrichtNummer);
            // Several lines may name the same lesson; this check keeps it in the list once.
            if (unterricht != null && !this.Unterrichte.Contains(unterricht))
            {
                this.Unterrichte.Add(unterricht);
            }
        }
    }

    internal override IEnumerable<string> Export(Periode periode, CSVLineSettings exportSettings)
    {
        foreach (var u in this.Unterrichte)
        {
            if (u != null)
            {
                // Only the first subject and first class of each lesson are written; a lesson
                // without either passes null for those fields.
                var fach = u.Fächer.FirstOrDefault();
                var klasse = u.Klassen.FirstOrDefault();
                yield return new CSVLine(exportSettings)
                    .Append(this.Name)
                    .Append(((int)this.Art).ToString(CultureInfo.InvariantCulture))
                    .Append(this.Wochenstunden, null, NumberFormatInfo.InvariantInfo)
                    .Append(u.Number)
                    .Append(fach?.Alias)
                    .Append(fach?.Name)
                    .Append(klasse?.Name)
                    .ToString();
            }
        }
    }
}
