/*
 * Computes the UntStat lesson statistics for a date range from a loaded timetable.
 * CalculateStatistics checks the preconditions and passes both range ends through Schuljahr.Force.
 * It then builds a CalculationContext of filtered held lessons, substitutions, free-hour entries
 * and absences, and walks every day of that range. ProcessDay skips holidays and days outside all
 * periods, groups the day's planned lessons and hands each group to ProcessLesson. ProcessLesson
 * picks a Schulstufe and books the lesson value into table A, B1, B2, C or D of that stage's
 * UntStatData, always adding a report item. Every decision reads the class, subject, teacher, room
 * and absence-reason mappings, fetched anew from MappingService on each access.
 * FinalizeCalculation fills the sum rows before AddDayNotices and the result object finish the
 * run.
 */
using System.Collections.ObjectModel;
using System.Diagnostics.CodeAnalysis;
using System.Globalization;
using CommunityToolkit.Mvvm.ComponentModel;
using Microsoft.Extensions.Logging;
using Microsoft.Extensions.Options;
using ZALVOTRO.Collections;
using ZALVOTRO.Core;
using ZALVOTRO.Extensions.Logging;
using ZALVOTRO.Linq;
using ZALVOTRO.Office.Excel;
using ZALVOTRO.School;
using ZALVOTRO.School.NRW;
using ZALVOTRO.School.Untis;
using ZALVOTRO.School.Untis.Contracts;
using ZALVOTRO.UntisTool.Models;
using ZALVOTRO.UntisTool.Modul.UntStat.Models;
using ZALVOTRO.UntisTool.Services;
using System.Drawing;
using Excel = ZALVOTRO.Office.Excel.ExcelTool;

namespace ZALVOTRO.UntisTool.Modul.UntStat.Services
{
    /// <summary>
    /// Keeps no per-run state in fields. Each CalculateStatistics call builds its own
    /// CalculationContext, so only the injected services and the static Faktor are shared between
    /// runs.
    /// </summary>
    public sealed class UntStatService
    {
        #region Fields

        /// <summary>
        /// Supplies the NRW holiday calendar used by ProcessDay, the Bogen-C row table read once in
        /// the constructor, and the argument for every UntStatData created per run.
        /// </summary>
        private LookupService lookupService;

        private ILogger<UntStatService> logger;
        /// <summary>
        /// Public and static, so one value applies to every instance. Convert divides by it and
        /// HandleBeweglicherFerientag multiplies its day count by it. Example: with Faktor 2, a
        /// stored 4.0 is displayed as 2.00, and a movable holiday adds 2.0 to A[1].
        /// </summary>
        public static double Faktor = 1;

        /// <summary>
        /// Used by Convert both for the rounding and for the "N" format, so the rounded digits and
        /// the displayed digits always agree.
        /// </summary>
        private const int s_nachkommastellen = 2;
        /// <summary>
        /// Index into UntStatData.C, not a row number: rows are 0-based here, and Find_C_Row
        /// subtracts 1 from the lookup numbers. FindUntstatCRow also sends every B2-named absence
        /// reason to this row.
        /// </summary>
        private const int s_bogen_C_BesondereForm = 2;
        /// <summary>
        /// Index of the C row that receives exam-related substitutions: Klausur rows, statistic
        /// marks K/k, and other rows of the replaced teacher when no reason is known.
        /// </summary>
        private const int s_bogen_C_Prüfung = 3;
        /// <summary>
        /// Index of the C row for the double-staffing case in HandleVertretung. It is also the
        /// highest index Find_C_Row accepts, so a lookup row number of 11 maps to this row and 12
        /// is rejected.
        /// </summary>
        private const int s_bogen_C_Sonstiges = 10;
        private readonly MappingService _mappingService;
        // Die Sammlungen werden bei jedem Zugriff geholt: der Import einer Zuordnungsdatei ersetzt sie.
        private AbsenzgrundMappingCollection _absenzgründeMappings => _mappingService.GetAbsenzgründeMappings();
        private FachMappingCollection _fächerMappings => _mappingService.GetFächerMappings();
        private KlassenMappingCollection _klassenMappings => _mappingService.GetKlassenMappings();
        private LehrerMappingCollection _lehrerMappings => _mappingService.GetLehrerMappings();
        private RaumMappingCollection _raumMappings => _mappingService.GetRaumMappings();
        /// <summary>
        /// Maps a UntStat name to a 1-based row number in Bogen C. The field holds the dictionary
        /// obtained at construction, while the mapping collections above are fetched again on every
        /// access.
        /// </summary>
        private readonly IDictionary<string, int> _untStat_C_Mapping;
        #endregion Fields

        #region Constructors

        /// <summary>
        /// Only the lookup service is used right away, so a null lookupService fails here; a null
        /// mappingService or logger fails on first use.
        /// </summary>
        public UntStatService(
            MappingService mappingService,
            LookupService lookupService,
            ILogger<UntStatService> logger)
        {
            this.lookupService = lookupService;
            this.logger = logger;

            this._mappingService = mappingService;

            this._untStat_C_Mapping = this.lookupService.UntStat_C_Mappings;
        }

        #endregion Constructors

        #region Methods

        /// <summary>
        /// Divides by Faktor, rounds with CommercialRound to two digits and formats with "N2" in
        /// the given culture, or the current culture when null. Example: 1234.567 with Faktor 1 in
        /// German culture gives "1.234,57".
        /// </summary>
        public static string Convert(double value, CultureInfo culture)
        {
            value /= Faktor;

            var c = culture ?? CultureInfo.CurrentCulture;

            return value.CommercialRound(s_nachkommastellen).ToString($"N{s_nachkommastellen}", c);
        }


        /// <summary>
        /// Bereitet alle Daten auf, die die Zählung pro Tag voraussetzt.
        /// </summary>
        private CalculationContext CreateCalculationContext(Stundenplan stundenPlan, Range<DateOnly> zeitraum)
        {
            // The check comes first because every LINQ source below is read from the plan.
            ArgumentNullException.ThrowIfNull(stundenPlan);

            // Keeps held lessons of the range whose lesson carries no statistic mark 'N' and none
            // of whose classes is ignored; lessons without an Unterricht are kept. The lookup is
            // keyed by exact date and hour, so ProcessLesson finds them with its DateAndHour
            // position, and a missing key yields an empty sequence.
            var gehalteneStunden = (from S in stundenPlan.GehalteneStunden.Where(gruppe => zeitraum.Contains(gruppe.Key.Date)).SelectMany(gruppe => gruppe)
                                    where (S.Unterricht is null || !S.Unterricht.Statistikkennzeichen.Contains('N'))
                                       && S.Klassen.Any(IsIgnoredKlasse) == false
                                    select S).ToLookup(k => k.Position);
            // Only substitutions with classes, inside the range, and neither a release
            // (Freisetzung) nor a break-supervision substitution, take part. As with held lessons,
            // rows whose lesson carries the mark 'N' are dropped. Every later lookup of a
            // substitution goes through this position-keyed table.
            var vertretungen = (from v in stundenPlan.Vertretungen
                                where v.Klassen is not null
                                   && zeitraum.Contains(v.Position.Date)
                                   && v.IsFreisetzung == false
                                   && v.IsPausenaufsichtsvertretung == false
                                   && (v.Unterricht is null || v.Unterricht.Statistikkennzeichen.Contains('N') == false)
                                select v).ToLookup(k => k.Position);
            // Grouped by date so ProcessDay can ask whether a day has any free-hour entry.
            // ProcessLesson then finds the entry that covers a given hour.
            var stundenFrei = (from sf in stundenPlan.StundenFrei where zeitraum.Contains(sf.Datum) select sf).ToLookup(sf => sf.Datum);

            // Runs from hour 0 of the first day to hour 24 of the last, so multi-day absences that
            // only touch the range are kept.
            var maxZeitraum = new Range<DateAndHour>(new DateAndHour(zeitraum.Start, 0), new DateAndHour(zeitraum.End, 24));
            var absenzenImZeitraum = stundenPlan.Absenzen.Where(a => a.Date.Intersects(maxZeitraum)).ToList();

            // Eight labels in the same order as the stufenIndex values 0 to 7 chosen in
            // Add_Table_D. Changing this order misplaces every table D value.
            var stufen = new string[] { "1+2", "3+4", "5+6", "7+8", "9+10", "EF", "Q1", "Q2" };
            // Collects the notice from GetFixedSchulstufe, which runs inside the initializer
            // before the context exists. The notices are moved into context.Notices afterwards.
            var notices = new List<UntStatNotice>();

            // D holds three tables indexed by (int)D_Type: Distanz, Ausfall, EVA. Data holds three
            // UntStatData indexed by the cast SchulStufe value, so only stages that cast to 0, 1
            // or 2 fit.
            var context = new CalculationContext
            {
                Stundenplan = stundenPlan,
                Zeitraum = zeitraum,
                GehalteneStunden = gehalteneStunden,
                Vertretungen = vertretungen,
                StundenFrei = stundenFrei,
                AbsenzenImZeitraum = absenzenImZeitraum,
                FesteSchulstufe = GetFixedSchulstufe(stundenPlan, notices),
                D = [CreateDRows(), CreateDRows(), CreateDRows()],
                Data =
                [
                    new(this.lookupService),
                    new(this.lookupService),
                    new(this.lookupService),
                ],
            };
            // The notice about an unknown school type belongs to the result.
            context.Notices.AddRange(notices);
            return context;

            // Called once per D table so each table gets its own row objects and the three tables
            // never add into shared rows.
            ObservableCollection<UntStatDataDRow> CreateDRows()
            {
                return new ObservableCollection<UntStatDataDRow>(stufen.Select(s => new UntStatDataDRow(s)));
            }
        }

        /// <summary>
        /// Uses the same hour-0 to hour-24 bounds as the absence filter. The count only feeds the
        /// result and no table value.
        /// </summary>
        static int CountVeranstaltungen(CalculationContext context)
        {
            var maxZeitraum = new Range<DateAndHour>(
                new DateAndHour(context.Zeitraum.Start, 0),
                new DateAndHour(context.Zeitraum.End, 24));

            return context.Stundenplan.Veranstaltungen.Count(v => v.Date.Intersects(maxZeitraum));
        }

        /// <summary>
        /// Berechnet die UntStat-Statistik für den Zeitraum.
        /// </summary>
        /// <param name="stundenPlan">Stundenplan, aus dem die Informationen entnommen werden</param>
        /// <param name="zeitraum">Zeitraum ( soll innerhalb einer Schuljahres liegen)</param>
        /// <returns>Ergebnis</returns>
        public UntStatResult CalculateStatistics(Stundenplan stundenPlan, Range<DateOnly> zeitraum)
        {
            // Logged before the null check, so a call with a null plan is still logged.
            this.logger.LogMethodStart(zeitraum);

            ArgumentNullException.ThrowIfNull(stundenPlan);

            // Returns null rather than an empty result when the plan is inactive or the range is
            // empty, so callers must handle null. A missing version or missing periods throw
            // instead.
            if (!ValidatePreconditions(stundenPlan, zeitraum))
                return null;

            // Writes the period that contains the range start into the plan object itself, which
            // other code reading Stundenplan.Periode then sees. With no such period the run stops
            // before any counting.
            stundenPlan.Periode = stundenPlan.Perioden.FindOrDefault(zeitraum.Start) ??
                throw new InvalidOperationException("Keine Periode gefunden!");

            // From here on the forced range is used for filtering, day iteration and
            // ValidateLehrer; the caller's range only selects the period above.
            var schuljahrStart = stundenPlan.Schuljahr.Force(zeitraum.Start);
            var schuljahrEnde = stundenPlan.Schuljahr.Force(zeitraum.End);
            var context = this.CreateCalculationContext(stundenPlan, new Range<DateOnly>(schuljahrStart, schuljahrEnde));

            // Runs outside the try block, so its exceptions reach the caller instead of turning
            // into a Fatal notice.
            ValidateLehrer(context);

            try
            {
                // IsSchoolDay keeps only days inside the school year and throws if the plan is
                // inactive.
                foreach (var date in context.Zeitraum.Days().Where(d => IsSchoolDay(context.Stundenplan, d)))
                {
                    ProcessDay(date, context);
                }

                FinalizeCalculation(context);
                AddDayNotices(context);
            }
            catch (Exception ex)
            {
                this.logger.LogMethod(LogLevel.Error, new { ex.Message });
                context.Notices.Add(new UntStatNotice(ResultType.Fatal, "Schwerwiegender Fehler bei der Berechnung", ex.Message));
            }

            // ErrorCount and WarningCount are taken from report items only; the notices, including
            // the Fatal one, are not counted there. AnzahlAbsenzen counts every absence in the
            // range, counted or not.
            var resultat = new UntStatResult
            {
                AnzahlSchultage = context.AnzahlSchultage,
                AnzahlAbsenzen = context.AbsenzenImZeitraum.Count,
                AnzahlVeranstaltungen = CountVeranstaltungen(context),
                Data = context.Data,
                Notices = context.Notices,
                ErrorCount = context.Report.Count(i => i.Severity >= ResultType.Error),
                WarningCount = context.Report.Count(i => i.Severity is ResultType.Warning),
                Report = context.Report,
                D1 = context.D[0],
                D2 = context.D[1],
                D3 = context.D[2],
            };

            return resultat;
        }

        /// <summary>
        /// The checks run in a fixed order: NRW holidays, then missing period, then days without
        /// lessons, then movable holidays, and only then is the day counted as a school day. The
        /// skipped dates in the first check never produce a notice.
        /// </summary>
        void ProcessDay(DateOnly date, CalculationContext context)
        {
            // ! ABSOLUTES HARDCODING !
            // Tage mit noch nicht eingetragenen Ereignissen
            // Left as meant: all four lie in the summer holidays of the lookup file (SF25, SF26),
            // so skipping them only spares the notice of holidays missing in Untis.
            if (date == new DateOnly(2026, 8, 25) ||
                date == new DateOnly(2025, 08, 26) ||
                date == new DateOnly(2026, 08, 31) ||
                date == new DateOnly(2026, 09, 01))
                return;

            // === TAG NICHT GEPLANT ===

            if (this.lookupService.FerienNRW.IsFrei(date))
            {
                // A NRW holiday that the plan does not mark as free is remembered and reported
                // once in AddDayNotices, not per lesson.
                if (!context.Stundenplan.Ferien.IsFrei(date))
                {
                    // Ferientag in Untis nicht eingetragen -> Warning
                    context.FerientageOhneEintrag.Add(date);
                }
                // Holidays neither add to AnzahlSchultage nor create report items.
                return; // Ferien -> kein Eintrag nötig
            }

            // Außerhalb aller Perioden, aber kein Ferientag: In Untis fehlt eine Periode.
            if (!context.Stundenplan.Perioden.Exists(date))
            {
                // Such days are collected for one Error notice in AddDayNotices. None of their
                // lessons are counted.
                context.TageAusserhalbPerioden.Add(date);
                return;
            }

            // === TAG MIT PLAN ===

            var geplanteStunden = GetGeplanteStundenForDay(context.Stundenplan, date).ToList();

            // A day with no planned lessons is neither a school day nor reported.
            if (geplanteStunden.Count == 0)
                return; // pedagogischer Tag

            // A day the plan marks free with no free-hour entry counts as a movable holiday. If a
            // free-hour entry exists, the day counts as a school day and the free hours are
            // resolved per lesson by HandleStundeFrei.
            if (context.Stundenplan.Ferien.IsFrei(date) && !context.StundenFrei.Contains(date))
            {
                HandleBeweglicherFerientag(date, context);
                return;
            }
            else
                context.AnzahlSchultage++;

            // Jetzt sind wir sicher, dass der Tag ein Schultag ist
            var groupedStunden = GroupToUntStatStunden(geplanteStunden);
            // Each grouped lesson is handled on its own; all of them share the day's context and
            // counters.
            foreach (var geplanteStunde in groupedStunden)
                ProcessLesson(geplanteStunde, date, context);
        }

        /// <summary>
        /// Zur Bewertung werden die Informationen innerhalb der geplanten Stunde heran gezogen
        /// und ggf. auch in für den jeweiligen Tag zuständigen
        /// - gehaltenen Stunden (gStd)
        /// - Vertretungen (vStd)
        ///   gesucht.
        /// </summary>
        /// <param name="geplanteStunde">geplante Stunde (aus ZALVOTRO.School)</param>
        /// <param name="date">Datum aus dem Planinformationen</param>
        void ProcessLesson(UntStatGeplanteStunde geplanteStunde, DateOnly date, CalculationContext context)
        {
            // The item joins the report before any check, so every planned lesson, even a rejected
            // one, appears in the report and the Excel export.
            var item = new UntStatItem(geplanteStunde, date);
            context.Report.Add(item);

            // A lesson without Unterricht or without teacher is only reported and adds nothing,
            // not even to table A.
            if (!ValidateLessonBasic(geplanteStunde, item)) return;

            // Schulstufe bestimmen
            var stufe = context.FesteSchulstufe ?? SchulStufe(geplanteStunde);

            // Without a fixed stage, ProcessLesson uses the first class that has a mapped stage;
            // with none, the lesson adds nothing.
            if (!stufe.HasValue)
            {
                // Lessons whose classes are all ignored are skipped without an error; the report
                // item stays without text.
                if (geplanteStunde.Klassen.All(IsIgnoredKlasse) == false)
                {
                    // Die Klasse ist weder im Mapping, noch IgnoredUntStat.
                    // → Fehlt in den Mappings! (Plan und Zählung bleiben trotzdem unbeachtet.)
                    /// HINWEIS: Wird in jeder Stunde geprüft. Das muss ggf vorgezogen werden ...
                    var klassen = geplanteStunde.Klassen.Count() == 1
                        ? $"Klasse \"{KlassenText(geplanteStunde.Klassen.First(), date, context)}\""
                        : $"Klassen: {string.Join(", ", geplanteStunde.Klassen)}";
                    ReportProblem(item, ResultType.Error, "Klasse ohne Stufe", klassen);
                }
                return;
            }
            // The stage is stored on the lesson for later checks, such as the EVA rule in
            // ProcessFinalVertretungLogic.
            geplanteStunde.Stufe = stufe.Value;
            var data = context.Data[(int)stufe.Value];
            // Table A row 0 receives every planned lesson that has a stage, whatever happens to it
            // afterwards.
            data.A[0].Value += geplanteStunde.UntStatWert; // Tabelle 2.1

            // Hat Stunde stattgefunden?
            var position = new DateAndHour(date, geplanteStunde.Position.Hour);
            // Looked up before the branches because the held-as-planned path also needs it to
            // detect distance rooms.
            var vertretung = FindBestVertretung(context, position, geplanteStunde);

            // Behandle Stunden-Konflikt in der Reihenfolge, wie sie im Bogen steht
            var gehalteneStunden = context.GehalteneStunden[position].ToList();
            // Every component lesson of the group must have a matching held lesson at this hour;
            // one missing component sends the lesson to the free-hour and substitution checks.
            if (geplanteStunde.Stunden.All((s) => gehalteneStunden.Any((g) => g.GehaltenWieGeplantUntStat(s))))
            {
                HandleGehaltenWieGeplant(geplanteStunde, vertretung, data, item, context);
                return;
            }

            // Only a free-hour entry of this date whose hour list holds this hour applies.
            var stundeFrei = context.StundenFrei[date].FirstOrDefault((stundeFrei) => stundeFrei.Stunden.Contains(position.Hour));
            if (stundeFrei is not null)
            {
                HandleStundeFrei(geplanteStunde, stundeFrei, data, item, context);
                return;
            }

            // No substitution row: the lesson may still be explained by a class absence, handled
            // in HandleMissingVertretung.
            if (vertretung is null)
            {
                HandleMissingVertretung(geplanteStunde, position, data, item, context);
                return;
            }

            // The numbers are copied to the item before HandleVertretung, which may overwrite them
            // with a Sondereinsatz row.
            item.Vertretungsnummer = vertretung.Number;
            item.Unterrichtsnummer = vertretung.Unterricht?.Number;

            HandleVertretung(geplanteStunde, vertretung, position, data, item, context);
        }

        /// <summary>
        /// Adds 1.0 times Faktor to A[1] of all three stage data sets, since the whole school is
        /// free. Example: with Faktor 1 each stage gains 1.0 per such day.
        /// </summary>
        static void HandleBeweglicherFerientag(DateOnly date, CalculationContext context)
        {
            var item = CreateDayItem(context, date);

            item.Text = "A1: Beweglicher Ferientag";
            item.Foreground = Color.Black;
            item.Background = Color.Khaki;

            foreach (var data in context.Data)
            {
                data.A[1].Value += 1.0 * Faktor;
            }
        }

        /// <summary>
        /// A lesson counts as distance teaching if its first planned room or any room of its
        /// substitution is mapped as a distance room; otherwise it is a normal held lesson in B1.
        /// </summary>
        void HandleGehaltenWieGeplant(UntStatGeplanteStunde geplanteStunde, Vertretung? vertretung, UntStatData data, UntStatItem item, CalculationContext context)
        {
            var istDistanzraum = IsDistanzraum(geplanteStunde.Räume.FirstOrDefault())
                              || (vertretung is not null && vertretung.Räume.Any(IsDistanzraum));

            if (istDistanzraum)
            {
                // Without a substitution, without a reason, or with an unmapped reason, the value
                // goes to the fallback row index 9.
                if (vertretung?.Grund is null
                    || !FindUntstatCRow(vertretung.Grund, out var zeile))
                {
                    zeile = 9;
                }

                // Distance lessons go to the Distanz column of C, never to B1, even though they
                // were held as planned.
                data.C[zeile].Distanz += geplanteStunde.UntStatWert;
                SetItemInfo(item, "D: Distanzunterricht", Color.Green);

                // Only the first class and first subject of the group feed table D.
                Add_Table_D(item, geplanteStunde.Klassen.First(), geplanteStunde.Fächer.First(), geplanteStunde.UntStatWert, D_Type.Distanz, context);
            }
            else
            {
                item.IsGehaltenWieGeplant = true;
                data.B1[0].Value += geplanteStunde.UntStatWert;
                // A lesson without a room still counts in B1; only the text marks it.
                SetItemInfo(item, "B1: gehalten, wie geplant" + (geplanteStunde.Räume.Any() == false ? " (Raum fehlt!)" : ""), Color.LightGreen);
            }
        }

        /// <summary>
        /// Tries B2 first, then a C row, and reports an error when the reason maps to neither; a
        /// free hour without a reason adds nothing.
        /// </summary>
        void HandleStundeFrei(UntStatGeplanteStunde geplanteStunde, StundeFrei stundeFrei, UntStatData data, UntStatItem item, CalculationContext context)
        {
            if (stundeFrei.Absenzgrund is null)
            {
                ReportProblem(item, ResultType.Error, "Absenzgrund zur freien Stunde nicht eingetragen!");
                return;
            }

            if (Find_B2_Row(stundeFrei.Absenzgrund, out var index))
            {
                data.B2[index].Value += geplanteStunde.UntStatWert;

                // The text shows the 1-based row: index 0 appears as "B2.1".
                SetItemInfo(item, $"Stunde über \"Unterrichtsfrei\" ausgefallen(B2.{index + 1})", Color.LightSkyBlue);
                return;
            }

            // B2 names were caught above, so only names in the Bogen-C table reach this branch,
            // even though FindUntstatCRow also accepts B2 names.
            if (FindUntstatCRow(stundeFrei.Absenzgrund, out index))
            {
                data.C[index].Ausfall += geplanteStunde.UntStatWert;
                Add_Table_D(item, geplanteStunde.Klassen.First(), geplanteStunde.Fächer.First(), geplanteStunde.UntStatWert, D_Type.Ausfall, context);
                SetItemInfo(item, "Stunde über \"Unterrichtsfrei\" ausgefallen", Color.LightSkyBlue);
                return;
            }

            ReportProblem(item, ResultType.Error, "Absenzgrund ohne UntStat-Zuordnung!", $"{stundeFrei.Absenzgrund.Name} - {stundeFrei.Absenzgrund.Langname}");
        }

        /// <summary>
        /// Covers the case where no Vertretung object exists for a planned lesson,
        /// e.g. because an Absenz hides the Vertretung in Untis. Looks up the Absenz
        /// directly and maps its Grund via UntStatName.
        /// </summary>
        void HandleMissingVertretung(UntStatGeplanteStunde geplanteStunde, DateAndHour position, UntStatData data, UntStatItem item, CalculationContext context)
        {
            // Only absences of one of the lesson's classes covering this hour count here; a
            // teacher absence without a substitution row ends in the error at the bottom.
            var absenz = context.AbsenzenImZeitraum.FirstOrDefault(a =>
                a.Date.Contains(position) &&
                geplanteStunde.Klassen.Contains(a.Element));

            if (absenz is not null)
            {
                if (absenz.Grund is null)
                {
                    ReportProblem(item, ResultType.Error, "Absenz/Veranstaltung ohne Grund!", $"Absenz Nr. {absenz.Number}");
                    return;
                }

                // 2026-05-05
                // Nicht jede Absenz/Veranstaltung wird von UntStat gezählt.
                // Pausenaufsicht und Fortbildung gehören bspw. nicht in den Bogen.
                if (!TryGetUntStatName(absenz.Grund, out var untStatName))
                {
                    ReportProblem(item, ResultType.Error, "Absenzgrund ohne UntStat-Zuordnung!", $"{absenz.Grund.Name} - {absenz.Grund.Langname}");
                    return;
                }

                #region Unterrichtsfreie Veranstaltung
                // The background is set before the branches, so every absence-based outcome,
                // including the error below, keeps this color.
                item.Background = Color.Thistle;
                // Follows the same "B2." or "B2_" format as Find_B2_Row. A name that has the
                // format but no valid row throws, which CalculateStatistics turns into a Fatal
                // notice for the whole run.
                if (untStatName.StartsWith("B2", StringComparison.Ordinal) && untStatName.Length >= 3)
                {
                    var nr = untStatName[2];
                    if (nr == '.' || nr == '_')
                    {
                        if (Find_B2_Row(untStatName, out var index))
                        {
                            data.B2[index].Value += geplanteStunde.UntStatWert;
                            item.Text = "B2: (alle) Klasse(n) abwesend";
                        }
                        else
                            throw new InvalidOperationException("Zeile B2 nicht gefunden!");
                        return;
                    }
                }
                #endregion Unterrichtsfreie Veranstaltung

                // Any name starting with 'C' must exist in the Bogen-C table; an unknown one
                // throws, with the same fatal effect as above.
                if (untStatName.StartsWith('C')) // Das ist natürlich nicht gut, denn alle UntStat-Einträge zum "Bogen C" müssen mit "C" beginnen
                {
                    if (Find_C_Row(untStatName, out var rowIndex))
                    {
                        data.C[rowIndex].Ausfall += geplanteStunde.UntStatWert;
                        item.Text = "M: (alle) Klassen abwesend";
                        Add_Table_D(item, geplanteStunde.Klassen.First(), geplanteStunde.Fächer.First(), geplanteStunde.UntStatWert, D_Type.Ausfall, context);
                    }
                    else
                        throw new InvalidOperationException("Zeile C nicht gefunden!");
                    return;
                }

                // Names with neither prefix are reported as errors with the absence number and add
                // nothing.
                ReportProblem(item, ResultType.Error, "Zeile C nicht gefunden (1)!", $"Absenz Nr: {absenz.Number}");
                return;
            }

            // Neither a substitution nor a class absence explains the missing held lesson.
            ReportProblem(item, ResultType.Error, "Keine Vertretung zur geplanten Stunde gefunden!");
        }

        /// <summary>
        /// Room changes and relocations count as held in B1, and open substitutions only warn.
        /// Other rows pass through exam checks, then Sondereinsatz handling, then the C row from
        /// the reason or the teacher's other rows, before ProcessFinalVertretungLogic.
        /// </summary>
        void HandleVertretung(UntStatGeplanteStunde geplanteStunde, Vertretung vertretung, DateAndHour position, UntStatData data, UntStatItem item, CalculationContext context)
        {
            if (vertretung.Art == VertretungsTyp.Raumvertretung)
            {
                item.IsGehaltenWieGeplant = true;
                data.B1[0].Value += geplanteStunde.UntStatWert;
                SetItemInfo(item, "B1: gehalten, wie geplant (Raumvertretung)", Color.LightGreen);
            }
            else if (vertretung.IsOffen)
            {
                ReportProblem(item, ResultType.Warning, "Ungeregelte Vertretung");
                item.Background = Color.LightPink;
            }
            else if (vertretung.IsWegverlegung)
            {
                item.IsGehaltenWieGeplant = true;
                data.B1[0].Value += geplanteStunde.UntStatWert;
                SetItemInfo(item, $"B1: {(vertretung.IsHinverlegung ? "Hin-/" : "")}Wegverlegung", Color.LightGreen);
            }
            else
            {
                // All substitution rows at this hour that share at least one class with this
                // substitution.
                var klassenVertretungen = context.Vertretungen[position]
                    .Where(iv => iv.Klassen.ContainsAny(vertretung.Klassen!))
                    .ToList();

                // An exam counts for this lesson when it is in the same student group, or is a
                // group-less Sondereinsatz or exam row.
                if (klassenVertretungen
                    .Where(iv => iv.Schülergruppe == vertretung.Schülergruppe || (iv.Schülergruppe is null && (iv.IsSondereinsatz || iv.IsKlausur)))
                    .Any(iv => iv.IsKlausur))
                {
                    data.B1[0].Value += geplanteStunde.UntStatWert;
                    SetItemInfo(item, "B1: Klausur in Stunde", Color.LightGreen);
                    return;
                }

                // An exam elsewhere for the class is enough when this substitution carries the
                // statistic mark K or k.
                if (klassenVertretungen.Any(iv => iv.IsKlausur) && vertretung.StatistikKennzeichen.ContainsAny("Kk"))
                {
                    data.B1[0].Value += geplanteStunde.UntStatWert;
                    SetItemInfo(item, "B1: Klausur ausserhalb der Stunde", Color.LightGreen);
                    return;
                }

                // A Sondereinsatz or changed-lesson row for the class takes over the whole
                // decision; nothing below runs.
                if (klassenVertretungen.Any(iv => iv.IsSondereinsatz || iv.IsUnterrichtGeändert))
                {
                    HandleSondereinsatzLogic(geplanteStunde, vertretung, position, data, item, context, klassenVertretungen);
                    return;
                }

                // Null means no reason could be found or mapped; the double-staffing checks below
                // only run in that case.
                var cRow = DetermineCRowForTeacher(item, vertretung, position, data, context);
                if (cRow is null)
                {
                    // !! ACHTUNG !!
                    // Doppelbesetzung in Klasse
                    var geplantesKlassenCount = geplanteStunde.Klassen.Count();
                    // For a lesson shared by several classes whose row is a cancellation, EVA or
                    // move-in, the value goes to M1.2 of the Sonstiges row if any of these classes
                    // still has a regular row at this hour.
                    if (geplantesKlassenCount > 1 && (vertretung.IsEntfall || vertretung.IsEVA || vertretung.IsHinverlegung))
                    {
                        var existiertVertretung = false;
                        foreach (var klasse in geplanteStunde.Klassen)
                        {
                            var klassenZeilen = context.Vertretungen[position].Where(val => val.Klassen.Contains(klasse));
                            existiertVertretung |= klassenZeilen.Any(iV => iV.IsEntfall == false && iV.IsEVA == false && iV.IsHinverlegung == false);
                        }

                        if (existiertVertretung)
                        {
                            cRow = data.C[s_bogen_C_Sonstiges];
                            cRow.M12 += geplanteStunde.UntStatWert;
                            SetItemInfo(item, "M1.2: Entfall wg. Rückführung in Klassenunterricht", Color.Aqua);
                            return;
                        }
                    }

                    // 2026-04-15
                    // Der Hintergrund hier ist, dass ich die Klausur-Doppelbesetzung aufgemacht hatte.
                    if (geplantesKlassenCount > 1 && vertretung.IsVertretung &&
                        geplanteStunde.Klassen.Any(klasse =>
                            context.AbsenzenImZeitraum.Any(absenz =>
                            {
                                return
                                absenz.Date.Contains(position) &&
                                absenz.Element is Klasse absenzKlasse &&
                                klasse.Match(absenzKlasse);
                            })))
                    {
                        // A shared lesson with a regular substitution counts as held when at least
                        // one of its classes is absent at this hour.
                        item.IsGehaltenWieGeplant = true;
                        data.B1[0].Value += geplanteStunde.UntStatWert;
                        SetItemInfo(item, "B1: gehalten, wie geplant", Color.LightGreen);
                        return;
                    }
                }

                // Rows at this hour of the substituting teacher. A Sondereinsatz there decides the
                // row and overrides any C row found from the reason.
                var lehrerZeilen = context.Vertretungen[position].Where(iv => iv.Lehrer.Match(vertretung.Lehrer)).ToList();
                // Hat die Lehrkraft woanders Unterricht (Doppelbesetzung)?
                // Dann ist die Mitbetreuung von dort aus schon gezählt

                if (lehrerZeilen.Any(iv => iv.IsSondereinsatz))
                {
                    // Only the first Sondereinsatz row of the teacher is considered.
                    var iv = lehrerZeilen.First(iv => iv.IsSondereinsatz);
                    if (iv.IsKlausur)
                    {
                        cRow = data.C[s_bogen_C_Prüfung];
                    }
                    else
                    {
                        var statistikText = iv.StatistikKennzeichen;
                        // Returns the first digit 0 to 8 of the marks, or the null char when there
                        // is none.
                        var firstStatistikChar = GetFirstStatisticChar(statistikText); // 2025-12-04: SonderprüfungsC ODER Angebotsunterricht (Fremdsprachen) /UntSehr
                        // Digit '0' means the lesson counts as held in B1.
                        if (firstStatistikChar == '0')
                        {
                            item.IsGehaltenWieGeplant = true;
                            data.B1[0].Value += geplanteStunde.UntStatWert;

                            SetItemInfo(item, $"B1: gehalten, wie geplant (Sondereinsatz)", Color.LightGreen);
                            return;
                        }
                        else if (firstStatistikChar != 0)
                        {
                            // The comparison is with the number 0, the null char. So digits '1' to
                            // '8' select the Besondere-Form row, and a mark without digit reaches
                            // the error branch.
                            cRow = data.C[s_bogen_C_BesondereForm];
                        }
                        else
                        {
                            ReportProblem(item, ResultType.Error, "Kein gültiges Statistikzeichen bei Sondereinsatz (nur 0-8)!", $"Sondereinsatz V-Nr. {iv.Number}");
                            return;
                        }
                    }
                }
                else if (vertretung.StatistikKennzeichen.ContainsAny("Kk"))
                {
                    // Statistic mark K or k without a Sondereinsatz row books into the Prüfung
                    // row.
                    cRow = data.C[s_bogen_C_Prüfung]; // Prüfung
                }
                else if (cRow is null)
                {
                    // Normales Angebot
                    if (vertretung.Grund is null)
                    {
                        ReportProblem(item, ResultType.Warning, "Vertretung ohne Grund!");
                    }
                    // With no C row found, the lesson is left uncounted beyond table A; a warning
                    // is added only when the substitution has no reason.
                    return;
                }

                // Reached with a row either from the reason or from the branches above.
                ProcessFinalVertretungLogic(geplanteStunde, vertretung, data, item, context, cRow);
            }
        }

        // Der folgende Code ist natürlich nicht besonders schlau geschrieben.
        // Er spaltet aber im Ergebnis die Untis-Vertretungen nach der Unterrichts-Zuordnung auf.
        // Bspw. wird "V-String" sowohl in einer Vertretung und einer Angebotsvertretung verwendet.
        void ProcessFinalVertretungLogic(UntStatGeplanteStunde gs, Vertretung vertretung, UntStatData data, UntStatItem item, CalculationContext context, DataRowC cRow)
        {
            // Entfällt oder EVA
            if (vertretung.IsEntfall | vertretung.IsEVA | vertretung.IsHinverlegung)
            {
                #region "Entfall"

                // Im Kalender sicherstellen
                if (vertretung.StattFach is null)
                {
                    // A cancellation or EVA without a replaced subject is only warned about and
                    // adds nothing, because table D needs that subject.
                    ReportProblem(item, ResultType.Warning, "Entfall/EVA ohne Stattfach!");
                    return;
                }

                // Checks whether any regular row (not cancellation, EVA or move-in) exists at this
                // hour. With a student group the check is limited to that group; otherwise any
                // class of the lesson counts.
                var existiertVertretung = false;
                if (vertretung.Schülergruppe is not null)
                    existiertVertretung = context.Vertretungen[vertretung.Position].Where(iV => vertretung.Schülergruppe == iV.Schülergruppe).Any(v => v.IsEntfall == false && v.IsEVA == false && v.IsHinverlegung == false);
                else
                {
                    foreach (var klasse in gs.Klassen)
                    {
                        var klassenZeilen = context.Vertretungen[vertretung.Position].Where(val => val.Klassen.Contains(klasse));
                        existiertVertretung |= klassenZeilen.Any(v => v.IsEntfall == false && v.IsEVA == false && v.IsHinverlegung == false);
                    }
                }

                // If such a row exists the students were taught anyway, so the value counts as
                // M1.2 instead of a cancellation.
                if (existiertVertretung)
                {
                    cRow.M12 += gs.UntStatWert;
                    SetItemInfo(item, "M1.2: Ersatzunterricht", Color.Aqua);
                    return;
                }
                else
                {
                    // Diese Farbe soll darauf hinweisen, dass diese Stunde eine vorhandene geplante Stunde ist
                    // und statistisch weiter geprüft wird.
                    SetItemInfo(item, "", Color.LightYellow);
                }

                // EVA is accepted only for lessons of stage Sekundarstufe2; other stages warn and
                // add nothing.
                if (vertretung.IsEVA)
                {
                    // Nur in Stufe Q1 ...
                    if (gs.Stufe != ZALVOTRO.School.NRW.SchulStufe.Sekundarstufe2)
                    {
                        ReportProblem(item, ResultType.Warning, "EVA in Stufe nicht erlaubt!", $"Stufe: {gs.Stufe}");
                        return;
                    }
                    cRow.EVA += gs.UntStatWert; // Tabelle 2.2.2.
                    item.Text = "EVA: Eigenverantwortliches Arbeiten";
                    Add_Table_D(item, vertretung.Klassen!.First(), vertretung.StattFach, gs.UntStatWert, D_Type.EVA, context);
                }
                else
                {
                    // Die Stunde fällt aus ...
                    cRow.Ausfall += gs.UntStatWert;
                    // Cancellations and move-ins add to Ausfall; the text notes the move-in case.
                    item.Text = "Ersatzloser Unterrichtsausfall" + (vertretung.IsHinverlegung ? " (durch Hinverlegung)" : "");
                    // FirstOrDefault keeps a substitution with an empty class list from throwing;
                    // it is reported instead. The Ausfall value above is already booked.
                    var klasse = vertretung.Klassen!.FirstOrDefault();
                    if (klasse is null)
                    {
                        ReportProblem(item, ResultType.Error, "Entfall ohne Klasse!");
                        return;
                    }
                    Add_Table_D(item, klasse, vertretung.StattFach, gs.UntStatWert, D_Type.Ausfall, context);
                }
                #endregion "Entfall"
            }
            // Mitbetreuung
            else if (vertretung.IsBetreuung)
            {
                // Peru marks every supervision case, whatever the outcome below.
                item.Background = Color.Peru;
                item.Foreground = Color.Black;

                // If another component lesson of the group is taught by the same teacher, this is
                // the lifting of a double staffing (M1.3) rather than supervision of another
                // group.
                if (gs.Stunden.Any(geplanteStunde => (geplanteStunde != vertretung.GeplanteStunde) && geplanteStunde.Lehrer == vertretung.Lehrer))
                {
                    item.Text = "M1.3: Aufhebung von Doppelbesetzung (Betreuung)";
                    cRow.M13 += gs.UntStatWert;
                }
                else
                {
                    // The teacher's held lesson at this hour supplies the room used to tell
                    // merging (M2.1) from supervision (M2.2).
                    var gehalteneBetreuung = context.GehalteneStunden[vertretung.Position].FirstOrDefault(g => g.Lehrer.Match(vertretung.Lehrer));
                    if (gehalteneBetreuung is null)
                    {
                        ReportProblem(item, ResultType.Error, "Gehaltene Stunde zur Mitbetreuung nicht gefunden!");
                        return;
                    }
                    // Without a room the two cases cannot be told apart, so nothing is counted.
                    if (gehalteneBetreuung.Räume.Any() == false)
                    {
                        ReportProblem(item, ResultType.Warning, "Mitbetreuung ohne Raum!");
                        return;
                    }

                    // Matching rooms mean the groups sat together (M2.1); different rooms mean
                    // supervision across rooms (M2.2).
                    if (gehalteneBetreuung.Räume.Match(gs.Räume))
                    {
                        item.Text = "M2.1: Zusammenlegung von Lerngruppen";
                        cRow.M21 += gs.UntStatWert;
                    }
                    else
                    {
                        item.Text = "M2.2: Mitbetreuung anderer Lerngruppen";
                        cRow.M22 += gs.UntStatWert;
                    }
                }
            }

            // Teilvertretung
            else if (vertretung.IsTeilvertretung)
            {
                // Partial substitutions add nothing to any table; only the item text and color
                // mark them.
                SetItemInfo(item, "TODO: Teilvertretung", Color.Tomato);
            }
            else if (vertretung.Fach is null || vertretung.Fach == vertretung.StattFach)
            {
                // Without a subject, or with the replaced subject, the substitution counts as
                // taught in the planned subject (M1.1).
                cRow.M11 += gs.UntStatWert;
                SetItemInfo(item, "M1.1: Vertretung im vorgesehenen Fach", Color.Aqua);
            }
            else
            {
                // Any other subject counts as replacement teaching (M1.2).
                cRow.M12 += gs.UntStatWert;
                SetItemInfo(item, "M1.2: Ersatzunterricht", Color.Aqua);
            }
        }

        /// <summary>
        /// Decides from the Sondereinsatz row: either this substitution itself, or the first row at
        /// this hour sharing a class with the lesson. The first statistic digit then routes the
        /// value: '0' to B1, '1' to '8' to B2, none to an error.
        /// </summary>
        static void HandleSondereinsatzLogic(UntStatGeplanteStunde geplanteStunde, Vertretung vertretung, DateAndHour position, UntStatData data, UntStatItem item, CalculationContext context, List<Vertretung> klassenVertretungen)
        {
            ArgumentNullException.ThrowIfNull(klassenVertretungen);
            bool processedSondereinsatz = false;
            var vSE = vertretung;
            // Falls es die SE Zeile zur Stunde gibt, dann ist sie immer richtig
            // Beachte: Die Zeile kann eine Extra Vertretung sein oder eine Unterrichtveränderung der Klasse

            if (vertretung.IsSondereinsatz || vertretung.IsUnterrichtGeändert)
            {
                // von UntSe aus Untis:
                // Im Moment wird noch die SE bzw UÄK- Zeile genommen.Es kann aber auch einfach vertretung sein, 
                // wenn es keine SE für diese Stelle gibt und trotzdem der LK wohin verplant wurde. 
                // Wenn der Unterrichtstyp KLA ist, dann ist das ziemlich sicher eine Richtige SE;)
                item.Text = "B2: Sondereinsatz (durch Plan)";
                // With this substitution as the Sondereinsatz row, vSE stays the substitution
                // itself.
                processedSondereinsatz = true;
            }
            else
            {
                // Komische Asuprägung einer bereits gemachten (LKR-Klausur) oder "0" Sondereinsatz in noch einer Zeile
                var iV = context.Vertretungen[position].FirstOrDefault(iV => iV.Klassen.ContainsAny(geplanteStunde.Klassen) && (iV.IsSondereinsatz || iV.IsUnterrichtGeändert));
                // Without a matching Sondereinsatz row, processedSondereinsatz stays false and
                // nothing is counted.
                if (iV is not null)
                {
                    item.Text = "B2: Sondereinsatz (durch Dialog)";
                    processedSondereinsatz = true;
                    // Writes this substitution's value into the found row, which is a shared
                    // object in context.Vertretungen and keeps the change for the rest of the run.
                    iV.WertUnterricht = vertretung.WertUnterricht;

                    // 2026-01-08
                    // Mir die Darstellung in der Detailansicht mit D-Nr (und auch U-Nr) und V-Nr befüllen
                    vSE = iV; 
                    item.Vertretungsnummer = vSE.Number;
                    item.Unterrichtsnummer = vSE.Unterricht?.Number;
                }
            }

            // Only the item text was set when no Sondereinsatz row applied; no table value
            // changes.
            if (processedSondereinsatz == false) return;

            // The marks of the row that decided are used, so a Sondereinsatz row found at this
            // hour overrides the substitution's own marks.
            var firstStatistikChar = GetFirstStatisticChar(vSE.StatistikKennzeichen); // 2025-12-04: SonderprüfungsC ODER Angebotsunterricht (Fremdsprachen) /UntSehr

            // The null char means no digit 0 to 8 was found.
            if (firstStatistikChar == 0)
            {
                // 2026-01-08: Sonder-Einsätze 1 und 2 sind selten. Nur bei Klausuren/Sonderprüfungen ... Das reicht soweit auch.
                ReportProblem(item, ResultType.Error, "Kein gültiges Statistikzeichen bei Sondereinsatz (nur 0-8)!");
            }
            else if (firstStatistikChar == '0')
            {
                item.IsGehaltenWieGeplant = true;
                data.B1[0].Value += geplanteStunde.UntStatWert;

                SetItemInfo(item, $"B1: gehalten, wie geplant (Sondereinsatz)", Color.LightGreen);
            }
            else // 1..8
            {
                // The digit picks the B2 row: '3' becomes index 2. The item keeps its B2 text and
                // the background is not set here.
                var index = int.Parse(firstStatistikChar.ToString(), NumberFormatInfo.InvariantInfo) - 1; // C.Std - 1
                data.B2[index].Value += geplanteStunde.UntStatWert;
            }
        }

        /// <summary>
        /// Collects the distinct non-ignored teachers of the planned lessons in the range that are
        /// inactive in at least one of the plan's periods, including periods outside the range. All
        /// of them are sorted by key and reported in one Error notice.
        /// </summary>
        void ValidateLehrer(CalculationContext context)
        {
            ArgumentNullException.ThrowIfNull(context);

            var missingLehrer = (from g in context.Stundenplan.VerplanteStunden
                                 where context.Zeitraum.Contains(g.Key.Date)
                                 from v in g
                                 where v.Lehrer is not null && IsIgnoredLehrer(v.Lehrer) == false
                                 select v.Lehrer)
                                 .Distinct()
                                 .Where(l => context.Stundenplan.Perioden.Any(p => l.IsActive[p] == false))
                                 .Select(l => l.Key)
                                 .Order()
                                 .ToList();
            if (missingLehrer.Count > 0)
            {
                context.Notices.Add(new UntStatNotice(ResultType.Error, "Lehrkräfte nicht in allen Perioden erfasst", $"Untis exportiert deren gehaltene Stunden nicht: {string.Join(", ", missingLehrer)}"));
            }
        }

        /// <summary>
        /// Inactive plan or empty range are logged and return false; a missing version or missing
        /// periods throw, which CalculateStatistics does not catch.
        /// </summary>
        bool ValidatePreconditions(Stundenplan stundenPlan, Range<DateOnly> zeitraum)
        {
            if (stundenPlan.IsActive == false)
            {
                this.logger.LogMethod(new { zeitraum }, "<Plan.IsActive> = false");
                return false;
            }

            // DateOnly.MinValue on either end marks an empty range.
            if (zeitraum.Start == DateOnly.MinValue || zeitraum.End == DateOnly.MinValue)
            {
                this.logger.LogMethod(new { zeitraum }, "<Zeitraum> leer");
                return false;
            }

            if (stundenPlan.UntisVersion is null)
                throw new InvalidOperationException("Stundenplan hat keine Version!");

            if (stundenPlan.Perioden.Any() == false)
                throw new System.IO.InvalidDataException("Plan hat keine Perioden!");

            return true;
        }

        /// <summary>
        /// The last row of B2 and of C are sum rows and are overwritten from the other rows.
        /// Example: B2 detail values 1.0 and 2.0 make the sum row 3.0. Z[0] then copies A[0],
        /// B1[0], the B2 sum and the Summe of the C sum row. Calling this twice gives the same
        /// result, because the sum rows are excluded from their own sums.
        /// </summary>
        static void FinalizeCalculation(CalculationContext context)
        {
            for (var datenIndex = 0; datenIndex < context.Data.Length; datenIndex++)
            {
                var data = context.Data[datenIndex];

                data.B2.Last().Value = data.B2.SkipLast(1).Sum(row => row.Value);

                var lastCRow = data.C.Last();
                var cRows = data.C.SkipLast(1).ToList();

                lastCRow.M11 = cRows.Sum(r => r.M11);
                lastCRow.M12 = cRows.Sum(r => r.M12);
                lastCRow.M13 = cRows.Sum(r => r.M13);
                lastCRow.M21 = cRows.Sum(r => r.M21);
                lastCRow.M22 = cRows.Sum(r => r.M22);
                lastCRow.EVA = cRows.Sum(r => r.EVA);
                lastCRow.Ausfall = cRows.Sum(r => r.Ausfall);

                data.Z[0].A = data.A[0].Value;
                data.Z[0].B1 = data.B1[0].Value;
                data.Z[0].B2 = data.B2.Last().Value;
                data.Z[0].C = data.C.Last().Summe;
            }
        }

        /// <summary>
        /// Gibt alle von untStat abgedeckten Unterrichte nach Stufen geordnet zurück.
        /// </summary>
        /// <param name="stundenplan">geladener Stundenplan</param>
        /// <param name="date">Datum, für das die Abfrage gemacht wird</param>
        /// <returns>Enumerable der am Datum stattfindenden Unterrichte</returns>
        public IEnumerable<GeplanteStunde> GetGeplanteStundenForDay(Stundenplan stundenplan, DateOnly date)
        {
            ArgumentNullException.ThrowIfNull(stundenplan);

            // Takes the lessons of the period containing the date, minus those with mark 'N' or
            // with any ignored class. It then drops rows whose classes are all ignored or whose
            // subject or teacher is missing or ignored, and keeps the planned hours active on that
            // date.
            return from unterricht in stundenplan.FindPeriode(date).Unterrichte
                   where unterricht.Statistikkennzeichen.Contains('N') == false
                      && !unterricht.Klassen.Any(IsIgnoredKlasse) // "(EF.N.)" & Q1 reguläre Schüler können auch in der Q2 sein
                   from row in unterricht.Rows
                   where !row.Klassen.All(IsIgnoredKlasse)  // EF.T.14, EF.T.23 existieren vmtl tatsächlich nicht
                      && row.Fach is not null && !IsIgnoredFach(row.Fach)   // Sportbefreite ~ "Sp"
                      && row.Lehrer is not null && !IsIgnoredLehrer(row.Lehrer)
                   from gs in row.GeplanteStunden
                   where gs.IsActive(date)
                   select gs;
        }

        /// <summary>
        /// Gibt alle Absenzgrund-/Veranstaltung-Zuordnungen mit Untis-Element zurück.
        /// </summary>
        /// <returns>Absenzgrund-/Veranstaltung-Zuordnungen eines geladenen Planzeitraums</returns>
        public IEnumerable<AbsenzgrundMapping> GetAbsenzgründeMapping()
        {
            // Each call reads the mapping collection again, so imported mapping files show up at
            // once.
            return _absenzgründeMappings.Where(m => m.UntisElement is not null);
        }

        /// <summary>
        /// Gibt alle Unterrichtsfächer-Zuordnungen mit Untis-Element zurück.
        /// </summary>
        /// <returns>Unterrichtsfächer-Zuordnungen</returns>
        public IEnumerable<FachMapping> GetFächerMappings()
        {
            return _fächerMappings.Where(m => m.UntisElement is not null);
        }

        /// <summary>
        /// Gibt alle Klassen-Zuordnungen zurück, deren Untis-Element in der Periode aktiv ist.
        /// </summary>
        /// <returns>Klassen-Zuordnungen</returns>
        public IEnumerable<KlassenMapping> GetKlassenMappings(Periode periode)
        {
            ArgumentNullException.ThrowIfNull(periode);

            // Keeps only mappings whose element is active in the given period; mappings without an
            // element are skipped.
            return from m in _klassenMappings
                   where m.UntisElement is not null && m.UntisElement.IsActive[periode]
                   select m;
        }

        /// <summary>
        /// Gibt alle Lehrer-Zuordnungen zurück, deren Untis-Element in der Periode aktiv ist.
        /// </summary>
        /// <returns>Lehrer-Zuordnungen</returns>
        public IEnumerable<LehrerMapping> GetLehrerMappings(Periode periode)
        {
            ArgumentNullException.ThrowIfNull(periode);

            // Mappings named "?" are also left out.
            return from m in _lehrerMappings
                   where m.UntisElement is not null && m.UntisElement.IsActive[periode] && m.Name != "?"
                   select m;
        }

        /// <summary>
        /// Gibt alle Raum-Zuordnungen zurück, deren Untis-Element in der Periode aktiv ist.
        /// </summary>
        /// <returns>Raum-Zuordnungen</returns>
        public IEnumerable<RaumMapping> GetRäumeMappings(Periode periode)
        {
            ArgumentNullException.ThrowIfNull(periode);

            return from m in _raumMappings
                   where m.UntisElement is not null && m.UntisElement.IsActive[periode]
                   select m;
        }

        /// <summary>
        /// Gibt die Klassenstufe einer Klasse aus dem Klassen-Mapping.
        /// </summary>
        bool TryGetKlassenstufe(Klasse klasse, out KlassenStufe klassenstufe)
        {
            // Also returns true for an ignored class without a stage, with the enum default as
            // stage, so Add_Table_D accepts such classes.
            var klassenMapping = _klassenMappings.FindOrDefault(klasse);

            if (klassenMapping is not null)
                if (klassenMapping.KlassenStufe.HasValue || klassenMapping.IsIgnoredUntStat)
                {
                    klassenstufe = klassenMapping.KlassenStufe.GetValueOrDefault();
                    return true;
                }

            klassenstufe = default;
            return false;
        }

        /// <summary>
        /// Gibt die UntStat Fachgruppe für ein Fach. Ist nichts im lookup gefunden, ist es der default "0".
        /// </summary>
        bool TryGetFachgruppe(Fach fach, out int fachgruppe)
        {
            // A mapping without a subject group counts as not found; callers get 0 and false.
            var fachMapping = _fächerMappings.FindOrDefault(fach);
            if (fachMapping is not null && fachMapping.UntStatFachgruppe.HasValue)
            {
                fachgruppe = fachMapping.UntStatFachgruppe.Value;
                return true;
            }

            fachgruppe = 0;
            return false;
        }

        /// <summary>
        /// Wenn im Lookup-File ein Eintrag für einen Absenzgrund ist, dann wird der Wert zurückgegeben.
        /// Andernfalls false und null
        /// </summary>
        bool TryGetUntStatName(Absenzgrund absenzgrund, [NotNullWhen(true)] out string? untStatName)
        {
            // A mapping with an empty UntStat name counts as missing.
            var absenzgrundMapping = _absenzgründeMappings.FindOrDefault(absenzgrund);
            if (absenzgrundMapping is not null && string.IsNullOrEmpty(absenzgrundMapping.UntStatName) == false)
            {
                untStatName = absenzgrundMapping.UntStatName;
                return true;
            }
            untStatName = null;
            return false;
        }

        bool IsDistanzraum(Raum? raum)
        {
            // Rooms without a mapping, or with an unset flag, are not distance rooms.
            if (raum is null)
                return false;

            var raumMapping = _raumMappings.FindOrDefault(raum);
            if (raumMapping is null)
                return false;

            return raumMapping.IsDistanzRaum.GetValueOrDefault();
        }

        /// <summary>
        /// Only checks the school year; holidays and periods are left to ProcessDay.
        /// </summary>
        static bool IsSchoolDay(Stundenplan stundenplan, DateOnly date)
        {
            ArgumentNullException.ThrowIfNull(stundenplan);

            if (!stundenplan.IsActive)
                throw new InvalidOperationException("kein Plan geladen!");

            return stundenplan.Schuljahr.Contains(date);
        }

        /// <summary>
        /// Fasst zusammengehörige geplante Stunden zu UntStat-Stunden zusammen.
        /// </summary>
        static List<UntStatGeplanteStunde> GroupToUntStatStunden(List<GeplanteStunde> geplanteStunden)
        {
            var untStatStunden = new List<UntStatGeplanteStunde>();

            foreach (var geplanteStunde in geplanteStunden)
            {
                var untStatStunde = untStatStunden.FirstOrDefault(u => u.Match(geplanteStunde));
                if (untStatStunde is null)
                {
                    untStatStunde = new UntStatGeplanteStunde(geplanteStunde);
                    untStatStunden.Add(untStatStunde);
                }
                else
                    untStatStunde.Add(geplanteStunde);
            }

            return untStatStunden;
        }

        /// <summary>
        /// Bestimmt die Zeile im Bogen C über den Grund der Vertretung bzw. die Absenz der vertretenen Lehrkraft.
        /// </summary>
        DataRowC? DetermineCRowForTeacher(UntStatItem item, Vertretung vertretung, DateAndHour pos, UntStatData data, CalculationContext context)
        {
            // Rows at this hour of the replaced teacher, used when no reason can be found.
            var stattLehrerZeilen = context.Vertretungen[pos].Where(iP => iP.Lehrer.Match(vertretung.StattLehrer)).ToList();

            // The substitution's own reason wins; otherwise the reason of an absence of the
            // replaced teacher covering this hour is used.
            var grund = vertretung.Grund
                     ?? context.AbsenzenImZeitraum.FirstOrDefault(absenz => absenz.Element == vertretung.StattLehrer && absenz.Date.Contains(pos))?.Grund;

            // Without a reason, any other row of the replaced teacher at this hour books into the
            // Prüfung row; each of the three checks yields that row.
            if (grund is null && !vertretung.IsSondereinsatz)
            {
                if (stattLehrerZeilen.Any(v => v != vertretung && v.IsKlausur))
                    return data.C[s_bogen_C_Prüfung];

                if (stattLehrerZeilen.Any(v => v != vertretung && v.IsSondereinsatz))
                    return data.C[s_bogen_C_Prüfung];

                if (stattLehrerZeilen.Any(v => v != vertretung))
                    return data.C[s_bogen_C_Prüfung];
            }

            if (grund is not null)
            {
                // B2-named reasons return the Besondere-Form row; other names use the Bogen-C
                // table.
                if (FindUntstatCRow(grund, out var rowIndex))
                    return data.C[rowIndex];

                // An unmapped reason only warns and returns null, which lets HandleVertretung try
                // the double-staffing rules.
                ReportProblem(item, ResultType.Warning, "Absenzgrund ohne UntStat-Zuordnung!", $"Absenzgrund \"{grund.Name}\" ohne UntStat-Zuordnung!");
                return null;
            }

            return null;
        }

        /// <summary>
        /// Gibt true für Fächer, die in der Statistik ignoriert werden sollen.
        /// Fächer ohne Zuordnung werden ebenfalls ignoriert.
        /// </summary>
        bool IsIgnoredFach(Fach fach)
        {
            ArgumentNullException.ThrowIfNull(fach);

            var fachMapping = _fächerMappings.FindOrDefault(fach);

            // A subject without a mapping is treated as ignored, so unmapped subjects silently
            // drop out of the planned lessons.
            return fachMapping is null || fachMapping.IsIgnoredUntStat;
        }

        /// <summary>
        /// Gibt true für Lehrer, die in der Statistik ignoriert werden sollen.
        /// Lehrer ohne Zuordnung werden ebenfalls ignoriert.
        /// </summary>

        bool IsIgnoredLehrer(Lehrer lehrer)
        {
            ArgumentNullException.ThrowIfNull(lehrer);

            var lehrerMapping = _lehrerMappings.FindOrDefault(lehrer);

            // As with subjects, an unmapped teacher is ignored.
            return lehrerMapping is null || lehrerMapping.IsIgnoredUntStat;
        }

        bool IsIgnoredKlasse(Klasse klasse)
        {
            // Unmapped classes count as ignored, so they are filtered out of held lessons,
            // substitutions and planned lessons alike.
            var klassenMapping = _klassenMappings.FindOrDefault(klasse);

            return klassenMapping is null || klassenMapping.IsIgnoredUntStat;
        }

        /// <summary>
        /// Gibt die Schulstufe einer Klasse zurück. D.h. Schulstufen sind auch über die Klassen definiert.
        /// Die Zuordnung erfolgt über das Klassen-Mapping.
        /// </summary>
        /// <param name="klasse">Klasse, im Verlauf über ein Lookup-File gemapped</param>
        /// <returns>Schulstufe oder null, wenn nichts gefunden wird.</returns>
        SchulStufe? SchulStufe(Klasse klasse)
        {
            // Ignored classes that still have a stage mapped return that stage.
            var mapping = _klassenMappings.FindOrDefault(klasse);

            var klassenStufe = mapping?.KlassenStufe;

            return klassenStufe.HasValue
                 ? klassenStufe.Value.SchulStufe
                 : null;
        }

        static bool ValidateLessonBasic(UntStatGeplanteStunde geplanteStunde, UntStatItem item)
        {
            // Checks run in order and stop at the first problem, so an item gets at most one of
            // these errors.
            if (geplanteStunde.Unterricht is null)
            {
                ReportProblem(item, ResultType.Error, "Unterricht ist <NULL>!");
                return false;
            }

            if (geplanteStunde.Lehrer.Any() == false)
            {
                ReportProblem(item, ResultType.Error, "Unterricht ohne Lehrer");
                return false;
            }

            return true;
        }

        /// <summary>
        /// Keeps the rows at this hour whose planned lesson is one of the group's lessons. Exactly
        /// one is returned as is; otherwise the first that is not a partial substitution, or null
        /// when none qualifies, despite the non-nullable return type.
        /// </summary>
        static Vertretung FindBestVertretung(CalculationContext context, DateAndHour position, UntStatGeplanteStunde untStatGeplanteStunde)
        {
            var vertretungen = context.Vertretungen[position].ToList().FindAll(vertretung => untStatGeplanteStunde.Stunden.Any(geplanteStunde => geplanteStunde == vertretung.GeplanteStunde));

            if (vertretungen.Count == 1)
                return vertretungen.FirstOrDefault();

            // 2026-04-15
            // Bei einer Auseinanderziehung der Klausuren gibt es mehrere Vertretungszeile zu einer geplanten Stunde
            // Die normale hinten angehängt und mit Flag "IsTeilvertretung".
            // Sie muss demnach rausgefiltert werden.
            return vertretungen.FirstOrDefault(vertretung => vertretung.IsTeilvertretung == false);
        }

        SchulStufe? SchulStufe(UntStatGeplanteStunde geplanteStunde)
        {
            // The first class with a mapped stage decides; the other classes of the group are not
            // compared.
            var klasse = geplanteStunde.Klassen.FirstOrDefault(klasse => SchulStufe(klasse) is not null);
            if (klasse is null)
                return null;
            else
                return SchulStufe(klasse);
        }

        /// <summary>
        /// 2026-05-01
        /// HINWEIS:    Die Klassen haben nun selbst eine Schulstufe und bis dato hat sich die Schulstufenaufteilung von UntStat nicht geändert.
        ///             Der Plan hat bspw. bei der Hauptschule immer "305 Schulstufen 9+10, HSP (Hauptschulen), Start: 2011-01-01".
        /// </summary>
        internal static SchulStufe? GetFixedSchulstufe(Stundenplan stundenPlan, ICollection<UntStatNotice> notices)
        {
            // The plan is not null-checked, so a null plan fails at the switch.
            ArgumentNullException.ThrowIfNull(notices);

            // Folgende Liste ist ggv korrekter zu bearbeiten
            // vor allem noch damit die berufsbildenden Schulen trennt. Die berufsbildenden Schulen sind nicht in Stufe bzw. Jahrgangsstufe aufzuteilen...
            // siehe auch UntStatPanel.HandleChange

            switch (stundenPlan.Schultyp)
            {
                // School types listed here fix one stage for every lesson; types returning null
                // let ProcessLesson take the stage from the classes.
                case "G":
                    return ZALVOTRO.School.NRW.SchulStufe.Primarstufe;

                case "SK":
                case "H":
                case "R":
                    return ZALVOTRO.School.NRW.SchulStufe.Sekundarstufe1;

                case "BK":
                case "GM":
                case "GE":
                case "GY":  //2026-08-20	#2654	Gymnasium OK
                case "PS": // (Primarstufen - Schule)
                    return null;

                // An unknown school type warns and falls back to stages per class.
                default:
                    notices.Add(new UntStatNotice(ResultType.Warning, "Unbekannte Schulart (UntStat)", stundenPlan.Schultyp));
                    return null;
            }
        }

        /// <summary>
        /// Gibt die zuständige Zeile im Tabellenblatt 2.2.
        /// </summary>
        /// <param name="absenzgrund">Absenz- bzw Veranstaltungsgrund z.B. "KR" für Krankheit</param>
        /// <param name="index">Zeile, die bespielt werden muss -> im output.xlsx "Tab2.2"</param>
        /// <returns>true, im Erfolgsfall; andernfalls false</returns>
        bool Find_B2_Row(Absenzgrund absenzgrund, out int index)
        {
            // Resolves the absence reason to its UntStat name and delegates to the string
            // overload; an unmapped reason or an empty name gives false and index 0.
            ArgumentNullException.ThrowIfNull(absenzgrund);

            var absenzgrundMapping = _absenzgründeMappings.FindOrDefault(absenzgrund);
            if (absenzgrundMapping is null || string.IsNullOrEmpty(absenzgrundMapping.UntStatName))
            {
                index = 0;
                return false;
            }

            return Find_B2_Row(absenzgrundMapping.UntStatName, out index);
        }

        static bool Find_B2_Row(string untStatName, out int index)
        {
            // Expects "B2." or "B2_" followed by a number; the rest is parsed as an int and made
            // 0-based. Example: "B2.1" gives 0, "B2_9" gives 8, and "B2.10" gives 9, which fails
            // the range check. A non-numeric or empty remainder makes int.Parse throw.
            if (untStatName.StartsWith("B2", StringComparison.Ordinal) && untStatName.Length >= 3)
            {
                /*
                 * B2.1. Unterrichtsfrei wegen Krankheit im Inland (Formblatt E09)
                 *       ^-----------^
                 *       
                 * Es gibt auch ein Kürzel ("B2_2"). Das zählt zu den Klassen und nicht zu den Lehrkräften.
                 * Da es in der Schulpraxis aber auch 1.2 Unterrichtsausfall gibt, bleibt es so.
                */
                var c = untStatName[2];
                if (c == '.' || c == '_')
                {
                    index = int.Parse(untStatName.Substring(3), NumberFormatInfo.InvariantInfo) - 1;

                    // Accepts indexes 0 to 8, that is rows B2.1 to B2.9.
                    return ZALVOTRO.Contracts.IComparableExtensions.InRange(index, 0, 8);
                }
            }

            index = 0;
            return false;
        }

        /// <summary>
        /// Gibt die Zeile im Schulbogen zum übergebenen Bezeichner aus UntStat.output.xlsx:tab/ws.untStat.
        /// </summary>
        bool Find_C_Row(string untStatName, out int rowIndex)
        {
            // The lookup number is 1-based. Example: a stored 4 gives index 3, the Prüfung row;
            // numbers outside 1 to 11 return false while rowIndex keeps the out-of-range value.
            if (_untStat_C_Mapping.TryGetValue(untStatName, out var rowNumber))
            {
                /// ACHTUNG: Der Suchstring muss exakt den Bezeichnern im Schulbogen entsprechen !!
                rowIndex = rowNumber - 1; // Zahl im String steht für die Zeilennummer in "Tab2.1"
                return ZALVOTRO.Contracts.IComparableExtensions.InRange(rowIndex, 0, s_bogen_C_Sonstiges);
            }

            // Names missing from the table return -1, never a usable index.
            rowIndex = -1;
            return false;
        }

        /// <summary>
        /// Gibt die Zeile im Schulbogen "Bogen C", die für einen Absenzgrund (z.B. "KR" für Krankheit) entspricht
        /// </summary>
        /// <param name="absenzgrund"></param>
        /// <param name="rowIndex">Zeile, die bespielt werden muss -> im output.xlsx "Tab2.1"</param>
        /// <returns>true, wenn Erfolg</returns>
        bool FindUntstatCRow(Absenzgrund absenzgrund, out int rowIndex)
        {
            // Unmapped reasons or empty names give false with row 0, so callers must check the
            // return value.
            var absenzgrundMapping = _absenzgründeMappings.FindOrDefault(absenzgrund);

            if (absenzgrundMapping is null || string.IsNullOrEmpty(absenzgrundMapping.UntStatName))
            {
                rowIndex = 0;
                return false;
            }

            // Valid B2 names are counted in the Besondere-Form row of C; the B2 index itself is
            // discarded here.
            if (Find_B2_Row(absenzgrundMapping.UntStatName, out var _))
            {
                rowIndex = s_bogen_C_BesondereForm;
                return true;
            }
            else
                return Find_C_Row(absenzgrundMapping.UntStatName, out rowIndex);
        }

        /// <summary>
        /// Uses the long name of the period containing the date; an empty or blank long name leaves
        /// only the short name.
        /// </summary>
        static string KlassenText(Klasse klasse, DateOnly date, CalculationContext context)
        {
            var langname = klasse.Langname.ValueOrDefault(context.Stundenplan.Perioden.FindOrDefault(date));
            return string.IsNullOrWhiteSpace(langname)
                 ? klasse.Name
                 : klasse.Name + " - " + langname;
        }

        /// <summary>
        /// Looks up the class stage and the 1-based subject group, then adds the value to
        /// D[type][stage][group - 1]. Example: a JG7 class, subject group 3, type Ausfall gives
        /// D[1][3][2]. A missing stage or group is reported and adds nothing.
        /// </summary>
        void Add_Table_D(UntStatItem item, Klasse klasse, Fach fach, double wert, D_Type dType, CalculationContext context)
        {
            ArgumentNullException.ThrowIfNull(klasse);
            ArgumentNullException.ThrowIfNull(fach);

            if (TryGetKlassenstufe(klasse, out var klassenstufe) == false)
            {
                ReportProblem(item, ResultType.Error, "Klasse ohne UntStat-Stufe!", $"Klasse \"{KlassenText(klasse, item.Datum, context)}\"");
                return;
            }

            if (TryGetFachgruppe(fach, out var fachgruppe) == false)
            {
                ReportProblem(item, ResultType.Error, "Fach ohne UntStat-Fachgruppe!", $"Fach \"{fach.Name} - {fach.Langname}\"");
                return;
            }

            var fachgruppeIndex = fachgruppe - 1;
            int stufenIndex;
            switch (klassenstufe)
            {
                case KlassenStufe.JG1:
                case KlassenStufe.JG2: stufenIndex = 0; break;
                case KlassenStufe.JG3:
                case KlassenStufe.JG4: stufenIndex = 1; break;
                case KlassenStufe.JG5:
                case KlassenStufe.JG6: stufenIndex = 2; break;
                case KlassenStufe.JG7:
                case KlassenStufe.JG8: stufenIndex = 3; break;
                case KlassenStufe.JG9:
                case KlassenStufe.JG10: stufenIndex = 4; break;
                case KlassenStufe.EF: stufenIndex = 5; break;
                case KlassenStufe.Q1: stufenIndex = 6; break;
                case KlassenStufe.Q2: stufenIndex = 7; break;

                // Stages outside the switch, including the default returned for ignored classes
                // when it matches no case, land in the "1+2" row.
                default: stufenIndex = 0; break;
            }

            context.D[(int)dType][stufenIndex][fachgruppeIndex] += wert;
        }

        /// <summary>
        /// The member order is the index into CalculationContext.D, so it must match the three
        /// tables created in CreateCalculationContext.
        /// </summary>
        enum D_Type
        {
            Distanz,
            Ausfall,
            EVA

        }

        /// <summary>
        /// Returns the first char from '0' to '8', or the null char when none occurs. Example: "K3"
        /// gives '3'; "9" gives the null char.
        /// </summary>
        internal static char GetFirstStatisticChar(string s)
        {
            // 23.11.2025 Die Zeichen können auch kombiniert sein, z.b. “VF”. Das Verhalten ist aber noch nicht bekannt.
            return s.FirstOrDefault(c => '0' <= c && c <= '8');
        }

        /// <summary>
        /// An item that already has problems keeps its problem colors, and the new text is put in
        /// front: "B1: …" plus " – " plus the earlier problem text.
        /// </summary>
        internal static void SetItemInfo(UntStatItem item, string text, System.Drawing.Color background)
        {
            if (item.HasProblems)
                item.Text = text + " – " + item.Text;
            else
            {
                item.Text = text;
                item.Background = background;
                item.Foreground = Color.Black;
            }
        }

        /// <summary>
        /// Several problems on one item are joined with "; " in the text, while AddProblem records
        /// each with its severity, category and note. The text uses itemText when given, otherwise
        /// the category.
        /// </summary>
        private static void ReportProblem(UntStatItem item, ResultType severity, string category, string? hinweis = null, string? itemText = null)
        {
            ArgumentNullException.ThrowIfNull(item);

            var text = itemText ?? category;
            item.Text = item.HasProblems ? item.Text + "; " + text : text;
            item.AddProblem(severity, category, hinweis);
        }

        /// <summary>
        /// Datumszeile, die keiner geplanten Stunde zugeordnet ist.
        /// Trägt das Datum im Datum-Feld ein, sodass der Excel-Export auch diese Tage enthält.
        /// </summary>
        private static UntStatItem CreateDayItem(CalculationContext context, DateOnly date)
        {
            // The item has no lesson, only a date, so the report and the Excel export also list
            // days without lessons.
            var item = new UntStatItem(null, date);
            context.Report.Add(item);
            return item;
        }

        /// <summary>
        /// Each list gives at most one notice, so many missing days still produce a single entry.
        /// </summary>
        private static void AddDayNotices(CalculationContext context)
        {
            if (context.FerientageOhneEintrag.Count > 0)
            {
                context.Notices.Add(new UntStatNotice(
                    ResultType.Warning,
                    "Offizielle Ferientage sind in Untis nicht eingetragen",
                    FormatDates(context.FerientageOhneEintrag)
                    + ". Die Ferien lassen sich unter ZALVOTRO-Support › Export als Textdatei erzeugen und in Untis importieren."));
            }

            if (context.TageAusserhalbPerioden.Count > 0)
            {
                context.Notices.Add(new UntStatNotice(
                    ResultType.Error,
                    "Tage außerhalb aller Perioden",
                    FormatDates(context.TageAusserhalbPerioden)
                    + ". Bitte die Perioden in Untis prüfen."));
            }
        }

        /// <summary>
        /// Fasst die einzelnen Tage zu zusammenhängenden Zeiträumen zusammen.
        /// </summary>
        private static string FormatDates(IEnumerable<DateOnly> dates)
        {
            // Removes duplicates, sorts, and merges runs of consecutive days. Example: three
            // consecutive days and one separate day give "dd.MM. – dd.MM.yyyy, dd.MM.yyyy", the
            // first date of a run without its year.
            var c = System.Globalization.CultureInfo.CurrentCulture;
            var sorted = dates.Distinct().Order().ToList();
            var ranges = new List<string>();

            var start = 0;
            while (start < sorted.Count)
            {
                var end = start;
                while (end + 1 < sorted.Count && sorted[end + 1] == sorted[end].AddDays(1))
                    end++;

                ranges.Add(start == end
                    ? sorted[start].ToString("dd.MM.yyyy", c)
                    : $"{sorted[start].ToString("dd.MM.", c)} – {sorted[end].ToString("dd.MM.yyyy", c)}");

                start = end + 1;
            }

            return string.Join(", ", ranges);
        }

        /// <summary>
        /// Exportiert den Report nach Excel.
        /// </summary>
        internal static async Task ExcelExport(string fileName, IEnumerable<UntStatItem> items)
        {
            // Checked before the work is moved to the thread pool, so bad arguments throw to the
            // caller at once.
            ArgumentException.ThrowIfNullOrEmpty(fileName);
            ArgumentNullException.ThrowIfNull(items);

            await Task.Run(() =>
            {
                // Each entry names a column, the value taken from the item, and an Excel number
                // format; "@" forces text. Kategorie is filled only for items with problems.
                var mapping = new ExcelMapping<UntStatItem>
                {
                    { "Datum", i => i.Datum, "m/d/yyyy" },
                    { "Stunde", i => i.Position.Hour, "0" },
                    { "U-Nr", static i => i.Number, "0" },
                    { "Klassen", static i => i.Klassen, "@" },
                    { "Fach", static i => i.Fach, "@" },
                    { "Lehrer", static i => i.Lehrer, "@" },
                    { "Räume", static i => i.Räume, "@" },
                    { "V-Nr", static i => i.Vertretungsnummer, "0" },
                    { "Text", static i => i.Text, "@" },
                    { "Stufe", static i => i.Stufe?.ToString(), "@" },
                    { "Wert", static i => i.SWert, "0.000" },
                    { "Schülergruppe", static i => i.Schülergruppe?.ToString(), "@" },
                    { "Kategorie", static i => i.HasProblems ? i.GroupKey : null, "@" },
                    { "Hinweis", static i => i.Hinweis, "@" },
                };

                var options = new ExportOptions
                {
                    TableStyle = "TableStyleMedium2",
                };

                try
                {
                    Excel.Export(fileName, items, mapping, options);
                }
                catch (System.Runtime.InteropServices.COMException ex)
                {
                    // A COM failure while exporting is rethrown as InvalidOperationException with
                    // the original as inner exception; other exceptions pass through unchanged.
                    throw new InvalidOperationException("Excel konnte nicht gestartet werden. Ist Microsoft Office installiert?", ex);
                }
            })
            .ConfigureAwait(false);
        }

        #endregion Methods
    }
}
