/*
 * Models a numbered lesson read from GPU002.TXT, where one lesson spans several lines. Import runs
 * once per line: lesson-wide fields are overwritten each time, while the line's subject, teacher
 * and rooms select an existing row or add a new one, which then collects classes and counts.
 * Subjects, classes, teachers and rooms of the lesson are derived from its rows on every access.
 * Export writes the lesson by writing its rows.
 */
using ZALVOTRO.Collections;
using ZALVOTRO.Core;
using ZALVOTRO.School.Untis.Collections;
using ZALVOTRO.School.Untis.Events;
using ZALVOTRO.School.Untis.Abstraction;
using ZALVOTRO.Text.CSV;

using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations.Schema;
using System.Linq;

namespace ZALVOTRO.School.Untis
{
    [Table(FileName)]
    public class Unterricht : Abstraction.NumberedGlobalUntisElement
    {
        public const string FileName = "GPU002.TXT";

        #region Constructors

        public Unterricht(Stundenplan plan, int number) : base(plan, number)
        {
            // The handler runs after the whole plan is loaded, when every line of this lesson has
            // added its classes; the grid comes from the first class, or is null when there is
            // none.
            this.Plan.Loaded += (sender, e) =>
            {
                this.Zeitraster = this.Klassen.FirstOrDefault()?.Zeitraster;
            };
        }
        #endregion Constructors


        #region Öffentliche Eigenschaften

        public string Kennzeichen { get; set; } = string.Empty;
        public Beschreibung? Beschreibung { get; set; }
        public double Wochenstunden { get; set; }
        public NullableRange<int> Doppelstunden { get; set; } 
        public Blockgröße Blockgröße { get; } = new Blockgröße();
        public UntisWert? Wert { get; set; }
        public double Eigenwert { get; set; }
        public NullableRange<DateOnly> DateRange { get; set; }
        public string? Text { get; set; }
        public UnterrichtsGruppe? UnterrichtsGruppe { get; set; }
        public Statistikkennzeichen? Statistikkennzeichen { get; set; }
        public Zeitraster? Zeitraster { get; set; }
        public ICollection<UnterrichtsZeile> Rows { get; } = new List<UnterrichtsZeile>();

        /// <summary>
        /// Ermittelt das Fach. Sollte immer existieren.
        /// </summary>
        public IEnumerable<Fach> Fächer => this.Rows.Select(r => r.Fach).Where(f => f != null).Distinct()!;
        /// <summary>
        /// Ermittelt die Klasse(n).
        /// </summary>
        public IEnumerable<Klasse> Klassen => this.Rows.SelectMany(r => r.Klassen).Distinct();

        /// <summary>
        /// Ermittelt den Lehrer.
        /// </summary>
        public IEnumerable<Lehrer> Lehrer => this.Rows.Select(r => r.Lehrer).Where(l => l != null).Distinct()!;
        /// <summary>
        /// Ermittelt den/die klassenfreien Raum/Räume.
        /// </summary>
        public IEnumerable<Raum> Räume => this.Rows.SelectMany(r => r.Fachräume).Distinct();

        public bool IsKurs => CustomPlanElement.HasFlag(this.Kennzeichen, 'c');

        #endregion Öffentliche Eigenschaften

        #region Öffentliche Methoden
        public UnterrichtsZeile AddRow()
        {
            var row = new UnterrichtsZeile(this);
            this.Rows.Add(row);
            return row;
        }

        public bool Contains(Fach fach)
        {
            return this.Rows.Any(unterrichtsZeile => unterrichtsZeile.Fach == fach);
        }

        public bool Contains(Klasse klasse)
        {
            return this.Rows.Any(unterrichtsZeile => unterrichtsZeile.Klassen.Contains(klasse));
        }

        public bool Contains(Lehrer lehrer)
        {
            return this.Rows.Any(unterrichtsZeile => unterrichtsZeile.Lehrer == lehrer);
        }

        /// <summary>
        /// A teacher may appear in several rows; only the first is returned, or null when none
        /// matches.
        /// </summary>
        public UnterrichtsZeile? Find(Lehrer lehrer)
        {
            return this.Rows.FirstOrDefault(iUnterrichtsZeile => iUnterrichtsZeile.Lehrer == lehrer);
        }

        public int Count(Klasse klasse)
        {
            return this.Rows.Count(iUnterrichtsZeile => iUnterrichtsZeile.Klassen.Contains(klasse));
        }
        public int Count(Lehrer lehrer)
        {
            return this.Rows.Count(iUnterrichtsZeile => iUnterrichtsZeile.Lehrer == lehrer);
        }

        /// <summary>
        /// All three conditions must hold: the date lies in DateRange, the lesson group is absent
        /// or active on that date, and every class covers the date; a lesson without classes passes
        /// the last test because All is true on an empty sequence.
        /// </summary>
        public bool IsActive(DateOnly date)
        {
            return this.DateRange.Contains(date) && (this.UnterrichtsGruppe == null || this.UnterrichtsGruppe.IsActive(date))
                && this.Klassen.All(klasse => klasse.Date.Contains(date));
        }

        internal override void Import(ReadOnlySpan<string> cells)
        {
            // Indexes up to 41 are read unconditionally; 44 and 45 only when the line is long
            // enough.
            TestCellCount(cells, 43);

            _ = this.CurrentPeriod;
            

            this.Wochenstunden = cells[1].ParseOrDefault(System.Globalization.NumberFormatInfo.InvariantInfo);
            // An empty cell leaves the teacher null; an unknown short name adds a new teacher to
            // the plan.
            var lehrer = string.IsNullOrEmpty(cells[5]) ? null : this.Plan.Lehrer.FindOrCreate(cells[5]);
            var fach = string.IsNullOrEmpty(cells[6]) ? null : this.Plan.Fächer.FindOrCreate(cells[6]);

            // Rooms are gathered into temporary collections first so they can be compared with
            // existing rows before deciding whether a new row is needed.
            RaumCollection fachRäume = new(this.Plan);
            fachRäume.ParseTildeSeperated(cells[7], this.Plan.Räume);

            this.Statistikkennzeichen = (Statistikkennzeichen)cells[8];

            if (!string.IsNullOrEmpty(cells[11]))
            {
                this.UnterrichtsGruppe = this.Plan.UnterrichtsGruppen.FindOrCreateOrDefault(cells[11]);
            }

            this.DateRange = (cells[14].ParseUntisDateOrNull(), cells[15].ParseUntisDateOrNull());
            this.Text = cells[17];

            RaumCollection stammRäume = new(this.Plan);
            stammRäume.ParseTildeSeperated(cells[19], this.Plan.Räume);

            if (!string.IsNullOrEmpty(cells[20]))
            {
                this.Beschreibung = this.Plan.Beschreibungen.FindOrCreate(cells[20]);
            }

            this.Kennzeichen = cells[23];
            this.Doppelstunden = (cells[27].ParseOrNull<int>(), cells[28].ParseOrNull<int>());
            this.Blockgröße[0] = cells[29].ParseOrDefault<int>();
            this.Blockgröße[1] = cells[36].ParseOrDefault<int>();
            this.Blockgröße[2] = cells[37].ParseOrDefault<int>();

            if (!string.IsNullOrEmpty(cells[35]))
            {
                this.Wert = new UntisWert(cells[35]);
            }

            if (!string.IsNullOrEmpty(cells[40]))
            {
                this.Eigenwert = cells[40].ParseUntisWert();
            }

            UnterrichtsZeile row;
            // Lines with 45 or more cells carry a row group in cell 44; it is only looked up, not
            // created, unlike the lesson group from cell 11, and it becomes part of the row match.
            if (cells.Length >= 45) // Extended Format
            {
                this.Plan.UnterrichtsGruppen.TryGetValue(cells[44], out UnterrichtsGruppe? zeilenUnterrichtsGruppe);
                // SequenceEqual compares in order, so the same rooms listed in a different order
                // do not match and produce a separate row.
                row = this.Rows.FirstOrDefault(zeile => zeile.Fach == fach && zeile.Lehrer == lehrer
                    && zeile.Fachräume.SequenceEqual(fachRäume) && zeile.Stammräume.SequenceEqual(stammRäume)
                    && zeile.UnterrichtsGruppe.Match(zeilenUnterrichtsGruppe));
                if (row == null)
                {

                    row = this.AddRow();
                    // fach may still be null here when cell 6 was empty.
                    row.Fach = fach!;
                    row.Lehrer = lehrer;
                    row.Fachräume.AddRange(fachRäume);
                    row.Stammräume.AddRange(stammRäume);
                    row.UnterrichtsGruppe = zeilenUnterrichtsGruppe;

                    // Teacher hours are taken only when the row is created; later lines for the
                    // same row keep the first value.
                    row.WochenstundenLehrer = cells[3].ParseUntisWert();
                }
            }
            else
            {
                // Without cell 44, rows are matched on subject, teacher and both room lists alone.
                row = this.Rows.FirstOrDefault(zeile => zeile.Fach == fach && zeile.Lehrer == lehrer
                    && zeile.Fachräume.SequenceEqual(fachRäume) && zeile.Stammräume.SequenceEqual(stammRäume));
                if (row == null)
                {
                    row = this.AddRow();
                    row.Fach = fach!;
                    row.Lehrer = lehrer;
                    row.Fachräume.AddRange(fachRäume);
                    row.Stammräume.AddRange(stammRäume);

                    row.WochenstundenLehrer = cells[3].ParseUntisWert();
                }
            }

            // Class hours, by contrast, are overwritten by every line that maps to this row.
            row.WochenstundenKlasse = cells[2].ParseUntisWert();
            if (!string.IsNullOrEmpty(cells[4])) // Klasse
            {
                var klasse = this.Plan.Klassen.FindOrCreate(cells[4])!;
                // One part per class and row: counts from cells 33, 34 and, in lines with 46 or
                // more cells, 45 are stored when the class first appears and are not updated
                // later; shorter lines give 0 diverse students.
                if (!row.KlassenTeile.TryGetValue(klasse, out var klassenTeil))
                {
                    klassenTeil = new Klassenteil()
                    {
                        Klasse = klasse,
                        SchülerMännlich = cells[33].ParseOrDefault<int>(),
                        SchülerWeiblich = cells[34].ParseOrDefault<int>(),

                        SchülerDivers = cells.Length >= 46 ? cells[45].ParseOrDefault<int>() : 0,
                    };
                    row.KlassenTeile.Add(klassenTeil);
                }

                if (!row.Klassen.Contains(klasse))
                {
                    row.Klassen.Add(klasse);
                }
            }
            row.StudentsCount = cells[9].ParseOrDefault<int>();
            // A value is kept only when the cell parses; with AllowThousands and invariant format
            // "1,234.5" gives 1234.5, and an empty cell leaves the previous value.
            if (double.TryParse(cells[10], System.Globalization.NumberStyles.Float | System.Globalization.NumberStyles.AllowThousands, System.Globalization.NumberFormatInfo.InvariantInfo, out var wochenwert))
            {
                row.Wochenwert = wochenwert;
            }

            row.Zeilentext1 = cells[12];
            if (!string.IsNullOrEmpty(cells[13]))
            {
                row.Zeilenwert = new UntisWert(cells[13]);
            }

            if (double.TryParse(cells[16], System.Globalization.NumberStyles.Float | System.Globalization.NumberStyles.AllowThousands, System.Globalization.NumberFormatInfo.InvariantInfo, out var jahreswert))
            {
                row.Jahreswert = jahreswert;
            }
            if (!string.IsNullOrEmpty(cells[32]))
            {
                row.Statistikkennzeichen = (Statistikkennzeichen)cells[32];
            }
            // Unlike the class part, these row totals are overwritten by each line, so they
            // reflect the last line read for the row.
            row.StudentsMale = cells[33].ParseOrDefault(0);
            row.StudentsFemale = cells[34].ParseOrDefault(0);

            row.Zeilentext2 = cells[38];
            row.Schülergruppe = this.Plan.Schülergruppen.FindOrCreateOrDefault(cells[41]);

        }

        #endregion Öffentliche Methoden

        internal override IEnumerable<string> Export(CSVLineSettings exportSettings)
        {
            // The lesson's lines are the concatenation of each row's lines in row order; a lesson
            // with no rows yields nothing.
            return this.Rows.SelectMany(r => r.Export(exportSettings));
        }
    }
}
