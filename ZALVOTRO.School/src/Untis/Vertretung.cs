/*
 * Represents one substitution row of the GPU014.TXT table and classifies it. Import parses the
 * cells in a fixed order and resolves teachers, subjects, rooms, classes, absences and lessons
 * through the plan's collections. It also decodes a bit set of kinds from one cell and a type
 * letter from another, then subscribes to the plan's Loaded event. PlanLoaded runs once after that
 * event, reads lessons, planned hours, teacher absences and exams, and fills Schülergruppe,
 * GeplanteStunde, IsTrotzabsenz and, if Art is still unset, Art through DetermineVertretungsTyp.
 */
using System.ComponentModel.DataAnnotations.Schema;
using System.Diagnostics;
using ZALVOTRO.Collections;
using ZALVOTRO.Collections.ObjectModel;
using ZALVOTRO.Core;
using ZALVOTRO.School.Untis.Abstraction;
using ZALVOTRO.School.Untis.Collections;
using ZALVOTRO.School.Untis.Events;

// ReSharper disable InconsistentNaming

namespace ZALVOTRO.School.Untis
{
    [Table(FileName)]
    [DebuggerDisplay("VNr: {" + nameof(Number) + "} / {" + nameof(Position) + "} / VZ: {" + nameof(Vorzeichen) + "} / Wert: {" + nameof(Wert) + "} / UntWert: {" + nameof(WertUnterricht) + "}")]
    public class Vertretung : NumberedGlobalUntisElement, IMehrarbeitsItem
    {
        private string _vorzeichen = string.Empty;

        /// <summary>
        /// This bit set is read from cell 17. Vertretung is the value with no bits set, and HasFlag
        /// of zero is always true, so a plain substitution is checked by equality after masking.
        /// </summary>
        [Flags]
        private enum VertretungsFlags
        {
            Vertretung = 0x0,
            Entfall = 0x1,
            Betreuung = 0x2,
            Sondereinsatz = 0x4,
            Wegverlegung = 0x8,
            Freisetzung = 0x10,
            PlusAlsVertreter = 0x20,
            Teilvertretung = 0x40,
            Hinverlegung = 0x80,
            Raumvertretung = 0x10000,
            Pausenaufsichtsvertretung = 0x20000,
            Unterrichtsfrei = 0x40000,
            NichtDrucken = 0x80000,
            Neu = 0x100000,
            Bit_0x200000 = 0x200000,
            Bit_0x400000 = 0x400000
        }

        /// <summary>
        /// These bits are masked out before deciding whether a row is a plain substitution. A row
        /// marked only Neu (0x100000) still counts as Vertretung, while 0x100001 does not because
        /// of the Entfall bit.
        /// </summary>
        private const VertretungsFlags s_ignoredFlagsForVertretungCheck = VertretungsFlags.NichtDrucken | VertretungsFlags.Neu | VertretungsFlags.Bit_0x200000 | VertretungsFlags.Bit_0x400000;

        public const string FileName = "GPU014.TXT";

        private VertretungsFlags VertretungsArt { get; set; }

        [System.ComponentModel.DefaultValue(1d)]
        public double Wert { get; set; } = 1d;

        [System.ComponentModel.DefaultValue(1d)]
        public double WertUnterricht { get; set; } = 1d;

        /// <inheritdoc />
        public Vertretung(Stundenplan plan, int nummer)
            : base(plan, nummer)
        {
            Klassen = new KlassenCollection(Plan);
            Räume = new RaumCollection(Plan);
            StattKlassen = new KlassenCollection(Plan);
            StattRäume = new RaumCollection(Plan);
        }

        public DateAndHour Position { get; set; }
        public CustomAbsenz? Absenz { get; set; }
        public Unterricht? Unterricht { get; set; }
        public GeplanteStunde? GeplanteStunde { get; set; }

        public string Vorzeichen
        {
            get => _vorzeichen; set => _vorzeichen = value ?? string.Empty;
        }

        public Lehrer? StattLehrer { get; set; }
        public Lehrer? Lehrer { get; set; }

        public Fach? StattFach { get; set; }
        public Fach? Fach { get; set; }

        public RaumCollection StattRäume { get; }
        public RaumCollection Räume { get; }

        public Statistikkennzeichen StatistikKennzeichen { get; set; }

        public KlassenCollection Klassen { get; }
        public KlassenCollection StattKlassen { get; }
        public Absenzgrund? Grund { get; set; }

        public string? Text { get; set; }
        public Schülergruppe? Schülergruppe { get; set; }
        public VertretungsTyp? Art { get; set; }

        public Boolean IsEntfall => VertretungsArt.HasFlag(VertretungsFlags.Entfall);

        public Boolean IsEVA => VertretungsArt.HasFlag(VertretungsFlags.PlusAlsVertreter);
        public Boolean IsKlausur => Art == VertretungsTyp.Klausur;
        public Boolean IsSondereinsatz => Art == VertretungsTyp.Sondereinsatz;

        public Boolean IsUnterrichtGeändert => Art == VertretungsTyp.UnterrichtGeändert;

        public Boolean IsBetreuung => VertretungsArt.HasFlag(VertretungsFlags.Betreuung);
        public Boolean IsFreisetzung => VertretungsArt.HasFlag(VertretungsFlags.Freisetzung);

        public Boolean IsHinverlegung => VertretungsArt.HasFlag(VertretungsFlags.Hinverlegung);

        public Boolean IsLehrertausch => Art == VertretungsTyp.Lehrertausch;
        public Boolean IsPausenaufsichtsvertretung => VertretungsArt.HasFlag(VertretungsFlags.Pausenaufsichtsvertretung);

        public Boolean IsRaumvertretung => Art == VertretungsTyp.Raumvertretung;
        public Boolean IsUnterrichtsfrei => VertretungsArt.HasFlag(VertretungsFlags.Unterrichtsfrei);
        public Boolean IsWegverlegung => VertretungsArt.HasFlag(VertretungsFlags.Wegverlegung);
        public Boolean IsTeilvertretung => VertretungsArt.HasFlag(VertretungsFlags.Teilvertretung);
        public Boolean IsTrotzabsenz { get; set; }
        /// <summary>
        /// True only when no bit outside the ignored ones is set, for example for 0 or for Neu plus
        /// NichtDrucken.
        /// </summary>
        public Boolean IsVertretung => (VertretungsArt & ~s_ignoredFlagsForVertretungCheck) == VertretungsFlags.Vertretung;

        public Boolean IsStattvertretung           => Art == VertretungsTyp.StattVertretung;
        public Boolean IsNeu                       { get => VertretungsArt.HasFlag(VertretungsFlags.Neu);          set => VertretungsArt = VertretungsArt.SetFlag(VertretungsFlags.Neu, value); }
        public Boolean IsNichtDrucken              { get => VertretungsArt.HasFlag(VertretungsFlags.NichtDrucken); set => VertretungsArt = VertretungsArt.SetFlag(VertretungsFlags.NichtDrucken, value); }

        /// <summary>
        /// A row counts as open when no substitute teacher is assigned and none of the Entfall,
        /// Freisetzung or PlusAlsVertreter bits is set.
        /// </summary>
        public Boolean IsOffen => Lehrer == null && (VertretungsArt & (VertretungsFlags.Entfall | VertretungsFlags.Freisetzung | VertretungsFlags.PlusAlsVertreter)) == 0;

        public DateTime LastChange { get; set; }

        internal override void Import(ReadOnlySpan<string> cells)
        {
            TestCellCount(cells, 22);
            Position = new DateAndHour(cells[1].ParseUntisDate(), cells[2].ParseOrDefault(0));

            // The period is required because lessons are looked up per period below; a date
            // outside every period aborts the import.
            var periode = Plan.Perioden.FindOrDefault(Position.Date) ?? throw new InvalidOperationException($"Vertretung {Number} am {Position.Date} ausserhalb aller Perioden!");

            if (Int32.TryParse(cells[3], out var value))
            {
                Absenz = this.Plan.Absenzen.FindOrCreate(value);
            }

            // Only positive lesson numbers are looked up, and only within the period found above;
            // cell 3, by contrast, is accepted for any integer.
            if (Int32.TryParse(cells[4], out value) && value > 0)
            {
                Unterricht = periode.Unterrichte.FindOrCreate(value);
            }

            // Empty teacher and subject cells give null; otherwise the abbreviation is fetched
            // from the plan's collection or added to it. Cells 8 and 10 are not read.
            this.StattLehrer = !String.IsNullOrEmpty(cells[5]) ? this.Plan.Lehrer.GetOrAdd(cells[5], kürzel => new Lehrer(Plan, kürzel)) : null;
            this.Lehrer = !String.IsNullOrEmpty(cells[6]) ? this.Plan.Lehrer.GetOrAdd(cells[6], kürzel => new Lehrer(Plan, kürzel)) : null;


            this.StattFach = !String.IsNullOrEmpty(cells[7]) ? this.Plan.Fächer.GetOrAdd(cells[7], kürzel => new Fach(Plan, kürzel)) : null;
            this.Fach = !String.IsNullOrEmpty(cells[9]) ? this.Plan.Fächer.GetOrAdd(cells[9], name => new Fach(Plan, name)) : null;


            // Clearing first makes a repeated Import replace rooms and classes instead of adding
            // to them.
            StattRäume.Clear();
            StattRäume.ParseTildeSeperated(cells[11], Plan.Räume);
            Räume.Clear();
            Räume.ParseTildeSeperated(cells[12], Plan.Räume);

            // The implicit conversion normalizes the code, so "BA" is stored as "AB".
            StatistikKennzeichen = cells[13];


            StattKlassen.Clear();
            StattKlassen.ParseTildeSeperated(cells[14], Plan.Klassen);


            Grund = this.Plan.Absenzgründe.FindOrCreateOrDefault(cells[15]);
            Text = cells[16].Trim('"');

            if (Int32.TryParse(cells[17], out value))
            {
                // If cell 17 does not parse, the flags keep their previous value, which on a new
                // object is 0, the plain Vertretung.
                VertretungsArt = (VertretungsFlags)value;
            }

            Klassen.Clear();
            this.Klassen.ParseTildeSeperated(cells[18], Plan.Klassen);

            // The flags, both teachers and both class lists must be filled before the type letter
            // is evaluated, because the 'A' case reads all of them.
            if (!String.IsNullOrEmpty(cells[19]))
            {
                // An unknown letter keeps the current Art. 'A' yields Entfall only when the
                // Sondereinsatz bit is clear and the teacher and classes match the replaced ones;
                // otherwise it yields Freisetzung. '~' also clears the Hinverlegung bit through
                // HandleLehrerTausch, so IsHinverlegung becomes false.
                Art = cells[19][0] switch
                {
                    'T' => VertretungsTyp.verlegt,
                    'F' => VertretungsTyp.Verlegung,
                    'W' => VertretungsTyp.Tausch,
                    'S' => VertretungsTyp.Betreuung,
                    'A' => (VertretungsFlags.Sondereinsatz & VertretungsArt) == 0 && Lehrer.Match(StattLehrer) && Klassen.Match(StattKlassen) ? VertretungsTyp.Entfall : VertretungsTyp.Freisetzung,
                    'C' => VertretungsTyp.Entfall,
                    'L' => VertretungsTyp.Freisetzung,
                    'P' => VertretungsTyp.TeilVertretung,
                    'R' => VertretungsTyp.Raumvertretung,
                    'B' => VertretungsTyp.Pausenaufsicht,
                    '~' => HandleLehrerTausch(),
                    'E' => VertretungsTyp.Klausur,
                    '-' => VertretungsTyp.Klausur,
                    _ => this.Art
                };
            }

            // LastChange takes a 12-digit stamp of year, month, day, hour and minute in the
            // invariant culture; any other format leaves it unchanged.
            if (DateTime.TryParseExact(cells[20], "yyyyMMddHHmm", System.Globalization.CultureInfo.InvariantCulture, System.Globalization.DateTimeStyles.None, out var value2))
            {
                LastChange = value2;
            }

            Vorzeichen = cells[21].Trim('"').Remove("~");

            if (cells.Length > 22 && !String.IsNullOrEmpty(cells[22]))
            {
                Wert = cells[22].ParseUntisWert();
            }

            // Without cell 23 the lesson value copies Wert, so a row with Wert 0.5 and no cell 23
            // also gets WertUnterricht 0.5.
            WertUnterricht = cells.Length > 23 && !String.IsNullOrEmpty(cells[23]) ? cells[23].ParseUntisWert() : Wert;

            if (cells.Length > 24 && !String.IsNullOrWhiteSpace(cells[24]))
            {
                this.Schülergruppe = Plan.Schülergruppen.GetOrAdd(cells[24], name => new Schülergruppe(Plan, name));
            }


            VertretungsTyp HandleLehrerTausch()
            {
                this.VertretungsArt &= ~VertretungsFlags.Hinverlegung;
                return VertretungsTyp.Lehrertausch;
            }

            // Removing the handler before adding it keeps a single subscription when Import runs
            // more than once before the plan is loaded.
            Plan.Loaded -= PlanLoaded;
            Plan.Loaded += PlanLoaded;
        }

        private void PlanLoaded(object sender, PlanEventArgs e)
        {
            // The handler detaches itself, so its adjustments, including halving WertUnterricht,
            // happen once per Import.
            Plan.Loaded -= PlanLoaded;
            if (this.Unterricht != null)
            {
                // A lesson with half a weekly hour halves the lesson value, for example from 1 to
                // 0.5.
                if (Unterricht.Wochenstunden == 0.5)
                    WertUnterricht /= 2;
                // This applies for plan version 2021.4 or later, outside break supervision, when
                // cell 24 gave no group. The group is then taken from the first lesson row that
                // matches the replaced teacher, classes and subject, has a group and is active on
                // the date.
                if (!IsPausenaufsichtsvertretung && e.Plan.UntisVersion >= new Version(2021, 4) && Schülergruppe == null)
                    this.Schülergruppe = Unterricht.Rows
                                                  .Where(z => z.Lehrer.Match(StattLehrer) && z.Klassen.Match(StattKlassen) && z.Fach.Match(StattFach))
                                                  .Where(z => z.Schülergruppe != null && z.IsActive(Position.Date))
                                                  .Select(z => z.Schülergruppe)
                                                  .FirstOrDefault();

                // Picks the first planned hour, across all rows of the lesson, that has the same
                // position, the replaced teacher, classes and subject, and is active on the date;
                // it stays null if none matches.
                GeplanteStunde = Unterricht.Rows
                                           .SelectMany(row => row.GeplanteStunden)
                                           .FirstOrDefault(g => g.Position.Match(Position) && g.Lehrer.Match(StattLehrer) && g.Klassen.Match(StattKlassen) && g.Fach.Match(StattFach) && g.IsActive(Position.Date));
            }

            // This must be set before DetermineVertretungsTyp, which reads it: a substitute who is
            // absent at the position marks the row, except in a teacher swap.
            this.IsTrotzabsenz = this.Lehrer != null && !IsLehrertausch && this.Lehrer.IsAbsent(Position);

            // Only rows whose cell 19 left Art unset are classified from the flags.
            this.Art ??= DetermineVertretungsTyp();
        }

        private VertretungsTyp? DetermineVertretungsTyp()
        {
            // The first three bit checks return at once, so PlusAlsVertreter wins over Entfall and
            // Entfall wins over Sondereinsatz; for example 0x21 gives VertretungOhneLehrer.
            var art = this.VertretungsArt & ~s_ignoredFlagsForVertretungCheck;


            if (art == VertretungsFlags.Vertretung)
            {
                // A different substitute teacher who already has planned lessons at this position
                // gives StattVertretung, which is tested before TrotzAbsenz and Bereitschaft.
                if (this.Lehrer is not null && this.Lehrer != this.StattLehrer && this.Lehrer.VerplanteStunden[Position].Any())
                {
                    return VertretungsTyp.StattVertretung;
                }

                if (IsTrotzabsenz)
                {
                    return VertretungsTyp.TrotzAbsenz;
                }

                if (this.StattFach != null && StattFach.IsBereitschaft)
                {
                    return VertretungsTyp.Bereitschaftsvertretung;
                }

                return VertretungsTyp.Vertretung;
            }
            if (art.HasFlag(VertretungsFlags.PlusAlsVertreter))
            {
                return VertretungsTyp.VertretungOhneLehrer;
            }
            if (art.HasFlag(VertretungsFlags.Entfall))
            {
                if (StattLehrer != null && Lehrer == null && Fach == null && StattFach != null && StattFach.IsBereitschaft)
                {
                    return VertretungsTyp.BereitschaftEntfällt;
                }

                return VertretungsTyp.Entfall;
            }
            if (art.HasFlag(VertretungsFlags.Sondereinsatz))
            {
                // A Sondereinsatz counts as Klausur when the teacher is listed for that hour of an
                // exam on the same date.
                if (Lehrer != null && this.Plan.Klausuren.Any(k => k.Datum == Position.Date && k.Stunden.Contains(Position.Hour) && k.Stunden[Position.Hour].Lehrer.Contains(Lehrer)))
                {
                    return VertretungsTyp.Klausur;
                }

                return VertretungsTyp.Sondereinsatz;
            }
            // The remaining bits set Art one after another without returning, so later checks
            // overwrite earlier ones: Teilvertretung plus Hinverlegung (0xC0) ends as Verlegung.
            if (art.HasFlag(VertretungsFlags.Teilvertretung))
            {
                Art = VertretungsTyp.TeilVertretung;
            }
            if (art.HasFlag(VertretungsFlags.Pausenaufsichtsvertretung))
            {
                Art = VertretungsTyp.Pausenaufsicht;
            }
            if (art.HasFlag(VertretungsFlags.Betreuung))
            {
                Art = VertretungsTyp.Betreuung;
            }
            if (art.HasFlag(VertretungsFlags.Freisetzung))
            {
                Art = VertretungsTyp.Freisetzung;
            }
            if (art.HasFlag(VertretungsFlags.Wegverlegung))
            {
                Art = VertretungsTyp.verlegt;
            }
            if (art.HasFlag(VertretungsFlags.Hinverlegung))
            {
                Art = VertretungsTyp.Verlegung;
            }

            // Art is null on entry when this is called from PlanLoaded, so a bit such as
            // Raumvertretung or Unterrichtsfrei on its own falls back to Vertretung.
            return Art ?? VertretungsTyp.Vertretung;
        }
    }
}
