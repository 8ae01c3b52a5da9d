using System.Globalization;

using Microsoft.Extensions.Logging;

using ZALVOTRO.ComponentModel.MVVM.Services;
using ZALVOTRO.Core;
using ZALVOTRO.Extensions.Logging;
using ZALVOTRO.Extensions.Settings;
using ZALVOTRO.Office.Excel;
using ZALVOTRO.School;
using ZALVOTRO.School.Untis;
using ZALVOTRO.School.Untis.Abstraction;
using ZALVOTRO.UntisTool.Models;
using ZALVOTRO.UntisTool.Modul.LBV.Models;
using ZALVOTRO.UntisTool.Services;

namespace ZALVOTRO.UntisTool.Modul.LBV.Services;

/// <summary>
/// Berechnet die Mehrarbeit der Lehrkräfte aus Vertretungen, Veranstaltungen und Wertkorrekturen
/// des Stundenplans und gibt die Abrechnungen als PDF oder Excel-Übersicht aus.
/// </summary>
public sealed class LBVService(
    MappingService mappingService,
    LehrkraftService lehrkraftService,
    PDFService pdfService,
    ISetting<LBVSettings> lbvSettings,
    ISetting<UserSettings> userSettings,
    ILogger<LBVService> logger)
{
    /// <summary>
    /// Liefert je Lehrkraft mit einer nicht ignorierten LBV-Zuordnung ihre Mehrarbeit und die
    /// Abrechnungen aller Monate des Schuljahres.
    /// </summary>
    /// <param name="stundenplan">Der aktive Stundenplan.</param>
    /// <param name="progress">Optionaler Fortschritt (je Lehrkraft).</param>
    /// <param name="ct">Abbruch zwischen zwei Lehrkräften.</param>
    /// <returns>Die Lehrkräfte, nach Kürzel sortiert.</returns>
    public Task<IReadOnlyList<LBVLehrer>> GetLBVLehrerAsync(Stundenplan stundenplan,
        IProgress<ProgressData>? progress = null, CancellationToken ct = default)
    {
        ArgumentNullException.ThrowIfNull(stundenplan);
        return Task.Run(() => GetLBVLehrer(stundenplan, progress, ct), ct);
    }

    private IReadOnlyList<LBVLehrer> GetLBVLehrer(Stundenplan stundenplan, IProgress<ProgressData>? progress, CancellationToken ct)
    {
        logger.LogMethodStart();
        // An inactive plan has no school year to count in.
        if (!stundenplan.IsActive)
            return [];

        var settings = lbvSettings.Value;
        var lehrerMappings = mappingService.GetLehrerMappings();
        var options = new MehrarbeitOptions
        {
            AbsenzgründeMappings = mappingService.GetAbsenzgründeMappings(),
            FächerMappings = mappingService.GetFächerMappings(),
            KlausurenMappings = mappingService.GetKlausurenMappings(),
            Stundenplan = stundenplan,
            IsFreisetzungZähltWert = settings.FreisetzungZaehltWert,
            IncludeBetreuung = settings.IncludeBetreuung,
            StattvertretungZaehltDifferenz = settings.StattvertretungZaehltDifferenz,
            // Each exam is listed under every hour it spans.
            KlausurLookup = stundenplan.Klausuren
                .SelectMany(klausur => klausur.Stunden.Select(stunde => (Position: new DateAndHour(klausur.Datum, stunde.Stunde), Klausur: klausur)))
                .ToLookup(k => k.Position, k => k.Klausur),
            AbsenzZurVeranstaltung = GetAbsenzZurVeranstaltung(stundenplan),
        };

        var lehrkräfte = stundenplan.Lehrer
            .Select(lehrer => (Lehrer: lehrer, Mapping: lehrerMappings.FindOrDefault(lehrer)))
            .Where(l => l.Mapping is { IsIgnoredLBV: false })
            .OrderBy(l => l.Lehrer.Name, StringComparer.CurrentCulture)
            .ToList();

        var vertretungen = stundenplan.Vertretungen
            .Where(v => stundenplan.Schuljahr.Contains(v.Position.Date))
            .ToList();
        // A record lists the substitute under Lehrer and the replaced teacher under StattLehrer;
        // each teacher sees the records naming them in either place.
        var vertretungenJeLehrer = vertretungen
            .SelectMany(v => new[] { v.Lehrer, v.StattLehrer }.OfType<Lehrer>().Distinct().Select(lehrer => (Lehrer: lehrer, Vertretung: v)))
            .ToLookup(x => x.Lehrer, x => x.Vertretung);

        var result = new List<LBVLehrer>(lehrkräfte.Count);
        for (var i = 0; i < lehrkräfte.Count; i++)
        {
            ct.ThrowIfCancellationRequested();
            var (lehrer, mapping) = lehrkräfte[i];
            progress?.Report(new ProgressData(i, lehrkräfte.Count, $"Berechne Mehrarbeit für {lehrer.Name}", "Mehrarbeit berechnen"));

            var lbvLehrer = new LBVLehrer(lehrer, mapping!, lehrkraftService);
            foreach (var mehrarbeit in GetMehrarbeit(lehrer, vertretungenJeLehrer[lehrer], options).OrderBy(m => m.Position))
                lbvLehrer.Mehrarbeit.Add(mehrarbeit);

            var schuljahr = stundenplan.Schuljahr;
            foreach (var monat in new Range<MonthYear>((MonthYear)schuljahr.Start, (MonthYear)schuljahr.End).Months())
                lbvLehrer.Abrechnungen.Add(CreateAbrechnung(lbvLehrer, monat, settings));

            result.Add(lbvLehrer);
        }

        progress?.Report(new ProgressData(lehrkräfte.Count, lehrkräfte.Count, "Mehrarbeit berechnet", "Mehrarbeit berechnen"));
        logger.LogMethodEnd();
        return result;
    }

    private static Dictionary<CustomAbsenz, Veranstaltung> GetAbsenzZurVeranstaltung(Stundenplan stundenplan)
    {
        var dictionary = new Dictionary<CustomAbsenz, Veranstaltung>();
        // An absence matched by two events keeps the first.
        foreach (var veranstaltung in stundenplan.Veranstaltungen)
            foreach (var absenz in veranstaltung.Absenzen)
                dictionary.TryAdd(absenz, veranstaltung);
        return dictionary;
    }

    /// <summary>
    /// Sammelt die Mehrarbeitseinträge einer Lehrkraft aus allen drei Quellen.
    /// </summary>
    private static IEnumerable<Mehrarbeit> GetMehrarbeit(Lehrer lehrer, IEnumerable<Vertretung> vertretungen, MehrarbeitOptions options)
    {
        foreach (var vertretung in vertretungen)
        {
            if (CreateMehrarbeit(lehrer, vertretung, options) is { } mehrarbeit)
                yield return mehrarbeit;
        }

        var schuljahr = options.Stundenplan.Schuljahr;
        // Only events marked to be counted give values; each weekday of the event is one entry.
        foreach (var veranstaltung in options.Stundenplan.Veranstaltungen.Where(v => v.Zählen && v.Lehrer.Contains(lehrer)))
        {
            for (var datum = veranstaltung.Date.Start.Date; datum <= veranstaltung.Date.End.Date; datum = datum.AddDays(1))
            {
                // Weekends are not school days, so a trip over a weekend counts only its weekdays.
                if (datum.DayOfWeek is DayOfWeek.Saturday or DayOfWeek.Sunday || !schuljahr.Contains(datum))
                    continue;

                var item = new VeranstaltungsItem(veranstaltung, datum);
                var mehrarbeit = Create(item, nameof(Veranstaltung), veranstaltung.Fach, veranstaltung.Klassen, item.Grund, options);
                mehrarbeit.Art = "Veranstaltung";
                if (mehrarbeit.IsGrundLangfristig || IsIgnoredFach(veranstaltung.Fach, options))
                    mehrarbeit.IsVertretungenNichtZählen = true;
                else
                    mehrarbeit.WertVertretung = item.Wert;
                yield return Werten(mehrarbeit);
            }
        }

        foreach (var korrektur in lehrer.Wertkorrekturen.Where(k => schuljahr.Contains(k.Datum)))
        {
            var mehrarbeit = Create(korrektur, nameof(Wertkorrektur), null, null, null, options);
            mehrarbeit.Art = korrektur.Art.ToString();
            // Raising, substitution and special-duty corrections add to the substitutions,
            // lowering and cancellation corrections to the cancellations; "keine" counts nothing.
            switch (korrektur.Art)
            {
                case WertkorrekturenArt.WertErhöhen:
                case WertkorrekturenArt.Vertretungen:
                case WertkorrekturenArt.Sondereinsätze:
                    mehrarbeit.WertVertretung = korrektur.Wert;
                    break;
                case WertkorrekturenArt.WertVermindern:
                case WertkorrekturenArt.Entfälle:
                    mehrarbeit.WertEntfall = korrektur.Wert;
                    break;
            }
            yield return Werten(mehrarbeit);
        }
    }

    /// <summary>
    /// Wertet einen Vertretungsdatensatz für die Lehrkraft; <see langword="null"/>, wenn er für
    /// sie nichts zählt.
    /// </summary>
    private static Mehrarbeit? CreateMehrarbeit(Lehrer lehrer, Vertretung vertretung, MehrarbeitOptions options)
    {
        var alsVertreter = vertretung.Lehrer == lehrer && vertretung.StattLehrer != lehrer;
        var alsVertretener = vertretung.StattLehrer == lehrer && vertretung.Lehrer != lehrer;
        // Records that keep the teacher in place (room change, changed lesson) leave the value
        // unchanged.
        if (!alsVertreter && !alsVertretener)
            return null;

        var fach = alsVertreter ? vertretung.Fach ?? vertretung.StattFach : vertretung.StattFach ?? vertretung.Fach;
        var klassen = alsVertreter || vertretung.StattKlassen.Count == 0 ? vertretung.Klassen : vertretung.StattKlassen;
        var grund = vertretung.Grund ?? vertretung.Absenz?.Grund;
        var mehrarbeit = Create(vertretung, nameof(Vertretung), fach, klassen, grund, options);
        mehrarbeit.Art = vertretung.Art?.GetDisplayName() ?? string.Empty;
        mehrarbeit.WertUnterricht = vertretung.WertUnterricht;
        // An absence belonging to an event lends the event's text where the record has none.
        if (string.IsNullOrEmpty(mehrarbeit.Text) && vertretung.Absenz is not null
            && options.AbsenzZurVeranstaltung.TryGetValue(vertretung.Absenz, out var veranstaltung))
            mehrarbeit.Text = veranstaltung.Text;

        // The mappings' flags (subject ignored for LBV, exam counted neutral, long-term reason)
        // say no more than their names; the plainest reading: such an entry is listed but counts
        // nothing, whatever its kind.
        var isIgnored = IsIgnoredFach(fach, options);
        var isNeutralKlausur = options.KlausurLookup[vertretung.Position]
            .Any(klausur => options.KlausurenMappings.FindOrDefault(klausur)?.IsNeutral == true);

        if (alsVertreter)
        {
            double wert;
            switch (vertretung.Art)
            {
                case VertretungsTyp.Betreuung:
                    mehrarbeit.IsBetreuung = true;
                    wert = options.IncludeBetreuung ? vertretung.Wert : 0;
                    break;
                case VertretungsTyp.StattVertretung:
                    // The teacher substitutes instead of an own lesson, whose release is a record of
                    // its own; the setting counts the difference of the values, else the
                    // substitution counts as any other.
                    mehrarbeit.IsStattVertretung = true;
                    wert = options.StattvertretungZaehltDifferenz ? vertretung.Wert - vertretung.WertUnterricht : vertretung.Wert;
                    break;
                case VertretungsTyp.Bereitschaftsvertretung:
                    mehrarbeit.IsBereitschaftGenutzt = true;
                    wert = vertretung.Wert;
                    break;
                case VertretungsTyp.Klausur:
                    wert = isNeutralKlausur ? 0 : vertretung.Wert;
                    break;
                case VertretungsTyp.Vertretung:
                case VertretungsTyp.TrotzAbsenz:
                case VertretungsTyp.TeilVertretung:
                case VertretungsTyp.Sondereinsatz:
                case VertretungsTyp.SondereinsatzZuVormerkung:
                    wert = vertretung.Wert;
                    break;
                default:
                    // Moves, swaps, break duties and room changes shift lessons without adding
                    // any; they are not listed.
                    return null;
            }

            if (wert == 0 || isIgnored || mehrarbeit.IsGrundLangfristig)
                mehrarbeit.IsVertretungenNichtZählen = true;
            else
                mehrarbeit.WertVertretung = wert;
        }
        else if (vertretung.Art == VertretungsTyp.BereitschaftEntfällt)
        {
            // A standby hour not needed is neither extra work nor a cancelled lesson.
            mehrarbeit.IsBereitschaftEntfallen = true;
        }
        else if (vertretung.IsFreisetzung || vertretung.Art == VertretungsTyp.Freisetzung)
        {
            if ((grund?.IsFreisetzungNichtZählen ?? false) || mehrarbeit.IsGrundLangfristig || isIgnored || isNeutralKlausur)
                mehrarbeit.IsFreisetzungNichtZählen = true;
            else
                mehrarbeit.WertFreisetzungen = options.IsFreisetzungZähltWert ? vertretung.Wert : vertretung.WertUnterricht;
        }
        else if (vertretung.IsEntfall || vertretung.Art == VertretungsTyp.Entfall)
        {
            // A cancellation caused by an absence counts only with the reason's flag 'Z' ("Entfall
            // zählen"), one without a reason always; the subject flag 'z' excludes the subject's.
            if ((grund is not null && !grund.IsEntfallZählen) || (fach?.IsEntfallNichtZählen ?? false)
                || mehrarbeit.IsGrundLangfristig || isIgnored || isNeutralKlausur)
                mehrarbeit.IsEntfallNichtZählen = true;
            else
                mehrarbeit.WertEntfall = vertretung.WertUnterricht;
        }
        else
        {
            // The own lesson was covered by someone else: nothing changes for this teacher.
            return null;
        }

        return Werten(mehrarbeit);
    }

    private static Mehrarbeit Create(IMehrarbeitsItem item, string source, Fach? fach, IReadOnlyCollection<Klasse>? klassen,
        Absenzgrund? grund, MehrarbeitOptions options)
    {
        var position = item.Position;
        var mehrarbeit = new Mehrarbeit
        {
            Datum = position.Date,
            // Whole-day entries carry hour -1 and show no hour.
            Stunde = position.Hour >= 0 ? position.Hour : null,
            Position = position,
            Source = source,
            Fach = fach!,
            Klassen = klassen!,
            Text = item.Text ?? string.Empty,
            IsGrundLangfristig = grund is not null && options.AbsenzgründeMappings.FindOrDefault(grund)?.IsGrundLangfristig == true,
        };
        if (grund is not null)
            mehrarbeit.Grund = string.IsNullOrEmpty(grund.Langname) ? grund.Name : grund.Langname;
        return mehrarbeit;
    }

    private static bool IsIgnoredFach(Fach? fach, MehrarbeitOptions options) =>
        options.FächerMappings.FindOrDefault(fach)?.IsIgnoredLBV == true;

    /// <summary>
    /// Der gezählte Wert eines Eintrags: Vertretung abzüglich Entfall und Freisetzung.
    /// </summary>
    private static Mehrarbeit Werten(Mehrarbeit mehrarbeit)
    {
        mehrarbeit.Wert = mehrarbeit.WertVertretung - mehrarbeit.WertEntfall - mehrarbeit.WertFreisetzungen;
        return mehrarbeit;
    }

    /// <summary>
    /// Erstellt die Abrechnung eines Monats aus den Mehrarbeitseinträgen der Lehrkraft.
    /// </summary>
    private Abrechnung CreateAbrechnung(LBVLehrer lbvLehrer, MonthYear monat, LBVSettings settings)
    {
        var lehrer = lbvLehrer.Lehrer;
        var mehrarbeiten = lbvLehrer.Mehrarbeit.Where(m => (MonthYear)m.Datum == monat).ToList();
        var periode = lehrer.Plan?.GetPeriode(monat);
        // A month outside every period has no target and no limit, as in LBVLehrer.GetAbrechnung.
        var bagatellgrenze = periode is null ? 0 : lehrkraftService.GetBagatellgrenze(lehrer, periode);
        var wochensoll = periode is null ? 0 : lehrer.WochenSoll[periode];
        var isTeilzeit = periode is not null && lehrer.IsTeilzeit(periode) && !lehrer.IsReferendar(periode);

        if (isTeilzeit && settings.TeilzeitMinusIgnorieren)
        {
            foreach (var mehrarbeit in mehrarbeiten.Where(m => m.WertEntfall != 0 || m.WertFreisetzungen != 0))
            {
                mehrarbeit.IsEntfallNichtZählen |= mehrarbeit.WertEntfall != 0;
                mehrarbeit.IsFreisetzungNichtZählen |= mehrarbeit.WertFreisetzungen != 0;
                mehrarbeit.WertEntfall = 0;
                mehrarbeit.WertFreisetzungen = 0;
                Werten(mehrarbeit);
            }
        }

        // The part-time quota (share of the full weekly hours) applies to entries dated on or after
        // TeilzeitquoteAb; entries before it, also in the same month or week, are billed as
        // full-time work.
        var quoteAb = settings.TeilzeitquoteAb > (DateOnly)monat ? settings.TeilzeitquoteAb : (DateOnly)monat;
        var faktor = isTeilzeit && settings.WochenStundenSoll > 0 && monat.LastDate >= quoteAb
            ? Math.Min(1, wochensoll / settings.WochenStundenSoll)
            : 1;
        // Hours up to the full-time target are part-time hours (section C of the form), those
        // beyond it full-time extra work; the weekly gap is the missing share of the full week.
        var lückeJeWoche = faktor < 1 ? settings.WochenStundenSoll - wochensoll : 0;

        double teilzeit = 0, vollzeit = 0;
        if (!isTeilzeit)
        {
            foreach (var mehrarbeit in mehrarbeiten)
                mehrarbeit.Zählart = mehrarbeit.Wert > 0 ? MehrarbeitsArt.VollzeitPositiv
                    : mehrarbeit.Wert < 0 ? MehrarbeitsArt.VollzeitNegativ : MehrarbeitsArt.neutral;
            vollzeit = mehrarbeiten.Sum(m => m.Wert);
        }
        else
        {
            // Weekly: each calendar week is offset on its own and a week below zero counts as
            // zero; otherwise the whole month is offset at once. The entries before and from
            // quoteAb are offset apart; only the latter have a gap, a week's or, in the month, one
            // of (days from quoteAb to the month's end) / 7 weeks.
            var lückeAbQuote = settings.TeilzeitWochenweise
                ? lückeJeWoche
                : lückeJeWoche * (monat.LastDate.DayNumber - quoteAb.DayNumber + 1) / 7d;
            var gruppen = mehrarbeiten
                .GroupBy(m => (Woche: settings.TeilzeitWochenweise ? m.CalendarWeek : 0, Quote: m.Datum >= quoteAb))
                .Select(g => (Items: g.ToList(), Lücke: g.Key.Quote ? lückeAbQuote : 0));
            foreach (var (items, lücke) in gruppen)
            {
                var summe = items.Sum(m => m.Wert);
                // Entries of the opposite sign to the group's sum are offset against it.
                foreach (var mehrarbeit in items)
                {
                    var isVerrechnet = mehrarbeit.Wert != 0 && (summe > 0) != (mehrarbeit.Wert > 0);
                    mehrarbeit.Verrechnungswert = isVerrechnet ? mehrarbeit.Wert : 0;
                    mehrarbeit.Zählart = mehrarbeit.Wert == 0 ? MehrarbeitsArt.neutral
                        : isVerrechnet ? MehrarbeitsArt.Verrechnet
                        : mehrarbeit.Wert > 0 ? MehrarbeitsArt.TeilzeitPositiv : MehrarbeitsArt.TeilzeitNegativ;
                }

                if (settings.TeilzeitWochenweise)
                    summe = Math.Max(0, summe);
                var teil = Math.Clamp(summe, 0, lücke);
                teilzeit += teil;
                vollzeit += summe - teil;
            }
        }

        var gezählt = teilzeit + vollzeit;
        // The form takes whole lessons: the counted value is rounded commercially, and a month is
        // billable when it exceeds the limit ("mehr als" the Bagatellgrenze). The billing form
        // bills every month with Mehrarbeit, so a month under the limit has none.
        var gerundet = gezählt > 0 ? (int)Math.Round(gezählt, MidpointRounding.AwayFromZero) : 0;
        var isAbrechnungsfähig = gerundet > 0 && gezählt > bagatellgrenze;
        var mehrarbeitGesamt = isAbrechnungsfähig ? gerundet : 0;
        var mehrarbeitTeilzeit = Math.Min(mehrarbeitGesamt, (int)Math.Round(teilzeit, MidpointRounding.AwayFromZero));

        return new Abrechnung
        {
            Monat = monat,
            Bagatellgrenze = bagatellgrenze,
            WochenSoll = wochensoll,
            Mehrarbeiten = mehrarbeiten,
            IsAbrechnungsfähig = isAbrechnungsfähig,
            TextNRW = TextNRW(userSettings.Value.AnzahlMinuten),
            Faktor = faktor,
            Teilzeit = teilzeit,
            Vollzeit = vollzeit,
            Mehrarbeit = mehrarbeitGesamt,
            MehrarbeitTeilzeit = mehrarbeitTeilzeit,
            MehrarbeitVollzeit = mehrarbeitGesamt - mehrarbeitTeilzeit,
            AnzahlBereitschaftenEntfallen = mehrarbeiten.Count(m => m.IsBereitschaftEntfallen),
            AnzahlBereitschaftenVerplant = lehrer.VerplanteStunden
                .Where(g => (MonthYear)g.Key.Date == monat)
                .Sum(g => g.Count(stunde => stunde.Fach?.IsBereitschaft == true)),
            AnzahlBereitschaftenGenutzt = mehrarbeiten.Count(m => m.IsBereitschaftGenutzt),
            AnzahlBetreuungen = mehrarbeiten.Count(m => m.IsBetreuung),
            AnzahlEntfälleNichtZählen = mehrarbeiten.Count(m => m.IsEntfallNichtZählen),
            AnzahlFreisetzungenNichtZählen = mehrarbeiten.Count(m => m.IsFreisetzungNichtZählen),
            AnzahlVertretungenNichtZählen = mehrarbeiten.Count(m => m.IsVertretungenNichtZählen),
            AnzahlStattVertretungen = mehrarbeiten.Count(m => m.IsStattVertretung),
            SummeEntfälle = mehrarbeiten.Sum(m => m.WertEntfall),
            SummeFreisetzungen = mehrarbeiten.Sum(m => m.WertFreisetzungen),
            SummeVertretungen = mehrarbeiten.Sum(m => m.WertVertretung),
        };
    }

    /// <summary>
    /// Erzeugt die LBV-Abrechnungsformulare (PDF) über den <see cref="PDFService"/>.
    /// </summary>
    public void AbrechnungExport(IEnumerable<LBVLehrer> lehrer, PDFOptions options,
        IProgress<ProgressData>? progress = null, CancellationToken ct = default) =>
        pdfService.GeneratePDF(lehrer, options, progress, ct);

    /// <summary>
    /// Schreibt die Übersicht der Mehrarbeit mit den Spalten der LBV-Übersicht nach Excel.
    /// </summary>
    /// <param name="path">Die Zieldatei.</param>
    /// <param name="lehrer">Die Lehrkräfte.</param>
    /// <param name="range">Die Monate, je Monat eine Spalte Mehrarbeit und eine Spalte Merkmal.</param>
    public static Task ExcelExport(string path, IEnumerable<LBVLehrer> lehrer, Range<MonthYear> range)
    {
        ArgumentNullException.ThrowIfNull(path);
        ArgumentNullException.ThrowIfNull(lehrer);

        var mapping = new ExcelMapping<LBVLehrer>
        {
            { "Kürzel", l => l.Kurzname },
            { "Nachname", l => l.Nachname },
            { "Vorname", l => l.Vorname },
            { "Geb.-Dat.", l => l.Geburtsdatum, "dd.mm.yyyy" },
            { "LBV.-Nr.", l => l.LBVNummer },
            { "Soll/Woche", l => l.WochenSoll },
            { "Teilzeit", l => l.IsTeilzeit == true ? "ja" : "nein" },
        };
        foreach (var monat in range.Months())
        {
            mapping.Add(monat.ToString("MMM yy", CultureInfo.CurrentCulture), l => l.Abrechnungen[(int)monat]?.Mehrarbeit);
            mapping.Add("M.", l => l.Abrechnungen[(int)monat]?.Merkmal.ToString());
        }
        mapping.Add("Hinweis(e)", l => string.Join(Environment.NewLine, l.Hinweise));

        var liste = lehrer.ToList();
        return Task.Run(() => ExcelTool.Export(path, liste, mapping));
    }

    /// <summary>
    /// Der Hinweis zur Zählweise der Mehrarbeit für die Berichte.
    /// </summary>
    /// <param name="anzahlMinuten">Die Länge einer Unterrichtsstunde in Minuten.</param>
    public static string TextNRW(double anzahlMinuten) =>
        string.Format(CultureInfo.CurrentCulture,
            "Die Mehrarbeit wird in Unterrichtsstunden zu {0:0.##} Minuten gezählt. Vergütet wird sie, wenn sie im Kalendermonat die Bagatellgrenze übersteigt.",
            anzahlMinuten);
}
