using ZALVOTRO.Core;
using ZALVOTRO.Extensions;
using ZALVOTRO.Extensions.Settings;
using ZALVOTRO.Linq;
using ZALVOTRO.School.Untis;
using ZALVOTRO.UntisTool.Modul.LBV.Models;
using System.ComponentModel.DataAnnotations;

namespace ZALVOTRO.UntisTool.Modul.LBV.Services;

/// <summary>
/// Stellt die Logik zur Prüfung von Lehrkräften zur Verfügung.
/// </summary>
/// <param name="lbvSettings">Die <see cref="LBVSettings">LBV-Einstellungen</see>.</param>
public class LehrkraftService(ISetting<LBVSettings> lbvSettings)
{
    private readonly ISetting<LBVSettings> lbvSettings = lbvSettings;

    /// <summary>
    /// Liefert die genaue Bagatellgrenze für die Lehrkraft, für die vollständige konfigurierbare Pflichtstundenzahl.
    /// Im Fall der Teilzeit wird die Bagatellgrenze anteilig berechnet (maximal 3), während für Referendare 0 zurück gegeben wird.
    /// </summary>
    /// <param name="lehrkraft">Die zu untersuchende <see cref="Lehrer">Lehrkraft</see>.</param>
    /// <param name="periode">Soll-Zeitraum</param>
    /// <returns>Die Bagatellgrenze</returns>
    /// <exception cref="ArgumentNullException"/>
    /// <exception cref="NotImplementedException"/>
    public double GetBagatellgrenze(Lehrer lehrkraft, Periode periode)
    {
        ArgumentNullException.ThrowIfNull(lehrkraft);
        ArgumentNullException.ThrowIfNull(periode);

        // Trainees get a threshold of 0, so every extra lesson counts for them; this check runs
        // before any settings are read.
        if (lehrkraft.IsReferendar(periode))
        {
            return 0;
        }

        var settings = this.lbvSettings.Value;
        var wochensoll = lehrkraft.WochenSoll[periode];
        var wochenpflichstunden = settings.WochenStundenSoll;
        // Both positive checks keep a zero or negative weekly target from yielding a threshold of
        // 0 or below; such teachers fall back to the full 3.
        if (lehrkraft.IsTeilzeit(periode) && wochensoll > 0 && wochenpflichstunden > 0)
        {
            // Scales the full threshold of 3 by the share of the configured weekly hours, capped
            // at 3. Example: 3 / 25.5 * 17 = 2, so a two-thirds post gets 2; with no rounding
            // mode, 3 / 25 * 10 = 1.2 stays 1.2.
            var t = Math.Min(3, 3 / wochenpflichstunden * wochensoll);
            // Rounding applies only to the proportional value; the full-time and trainee returns
            // are never rounded. An unknown rounding mode throws instead of silently returning the
            // raw value.
            var e = settings.RundungBagatellgrenze switch
            {
                RoundingMode.None => t,
                RoundingMode.Ceiling => Math.Ceiling(t),
                RoundingMode.Commercial => Math.Round(t, MidpointRounding.AwayFromZero),
                RoundingMode.Floor => Math.Floor(t),
                _ => throw new NotImplementedException()
            };
            return e;
        }
        else
        {
            return 3;
        }
    }

    /// <summary>
    /// Wendet die Vorgabe an die Lehrkräfte an, die in der Konfiguration festgelegt sind.
    /// </summary>
    /// <param name="lehrkraft">Die zu untersuchende <see cref="Lehrer">Lehrkraft</see>.</param>
    /// <returns><see cref="ValidationResult">ValidationResults</see> gemäß der übergebenen Lehrkraft.</returns>
    /// <exception cref="ArgumentNullException"/>
    public IEnumerable<ValidationResult> Validate(Lehrer lehrkraft)
    {
        ArgumentNullException.ThrowIfNull(lehrkraft);
        
        // Without a plan period nothing can be checked, so the sequence is empty rather than an
        // error.
        var periode = lehrkraft.Plan?.Periode;
        if (periode == null)
            yield break;

        if (lehrkraft.WochenSoll[periode] > this.lbvSettings.Value.WochenStundenSoll)
            yield return new ValidationResult("Wochsoll ist größer als zulässig");
        if (!lehrkraft.IsReferendar(periode))
        {
            // Part-time here means a target below the configured full hours while statistics flag
            // 'T' is missing. Trainees are skipped because their reduced hours need no flag.
            if (lehrkraft.WochenSoll[periode] < this.lbvSettings.Value.WochenStundenSoll && !lehrkraft.Statistikkennzeichen[periode].Contains('T'))
                yield return new ValidationResult("Teilzeit-Kennzeichen nicht gesetzt, bei anteiligem Stundensoll");
            // The reverse check: a full target with flag 'T' set. A target above the maximum is
            // reported separately and triggers neither of these.
            if (lehrkraft.WochenSoll[periode] == this.lbvSettings.Value.WochenStundenSoll && lehrkraft.Statistikkennzeichen[periode].Contains('T'))
                yield return new ValidationResult("Teilzeit-Kennzeichen ist gesetzt, trotz vollem Wochensoll");
        }

        // Matches lower or upper case 'b' anywhere in the status string; a null status yields no
        // result.
        if (lehrkraft.Status[periode] is { } und && und.ContainsAny("bB"))
            yield return new ValidationResult("Lehrer hat Status 'b' in Untis!");
    }
}
