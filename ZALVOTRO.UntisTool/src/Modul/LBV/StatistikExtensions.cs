/*
 * Derives a teacher's status for one period from the characters of that period's
 * Statistikkennzeichen, and turns a MehrarbeitsArt value into display text. IsBeamter, IsTeilzeit
 * and IsReferendar each test the period's code characters directly. Rechtsverhältnis instead looks
 * the characters up in a dictionary that LookupService supplies. That dictionary is resolved
 * through Ioc.Default on first use, so the container must be configured before Rechtsverhältnis is
 * first called. IsBeamter and IsReferendar overlap: a code that contains W makes both of them
 * true.
 */
using System.Globalization;
using CommunityToolkit.Mvvm.DependencyInjection;
using ZALVOTRO.Linq;
using ZALVOTRO.Office.Excel;
using ZALVOTRO.School.Untis;
using ZALVOTRO.UntisTool.Modul.LBV.Models;
using ZALVOTRO.UntisTool.Services;

namespace ZALVOTRO.UntisTool.Modul.LBV;

public static class StatistikExtensions
{
    /// <summary>
    /// Lazy defers the container lookup until the first access to Value, so loading this class
    /// never touches the container, and later calls reuse the same dictionary.
    /// </summary>
    private static readonly Lazy<IDictionary<string, string>> s_lehrerRechtsverhaeltnisDictionary = new(() =>
        Ioc.Default.GetRequiredService<LookupService>().LehrerRechtsverhältnisDictionary);

    public static bool IsBeamter(this Lehrer lehrkraft, Periode periode)
    {
        ArgumentNullException.ThrowIfNull(periode);
        // The result is true when the period's code holds any of the characters in "LPANW", so a
        // code holding only W also counts here.
        return lehrkraft.Statistikkennzeichen[periode].ContainsAny("LPANW");
    }

    public static bool IsTeilzeit(this Lehrer lehrkraft, Periode periode)
    {
        ArgumentNullException.ThrowIfNull(periode);
        Statistikkennzeichen kz = lehrkraft.Statistikkennzeichen[periode];
        // W overrides T: a code "T" gives true, but "TW" gives false.
        return kz.Contains('T') && !kz.Contains('W');
    }

    public static bool IsReferendar(this Lehrer lehrkraft, Periode periode)
    {
        ArgumentNullException.ThrowIfNull(periode);
        return lehrkraft.Statistikkennzeichen[periode].ContainsAny("W");
    }

    internal static string Rechtsverhältnis(this Lehrer lehrkraft, Periode periode)
    {
        ArgumentNullException.ThrowIfNull(periode);

        // Characters are tried in their stored order and the first one that is a key wins, so with
        // two mapped characters the earlier one decides; a code with no mapped character yields an
        // empty string.
        foreach (char kz in lehrkraft.Statistikkennzeichen[periode])
        {
            if (s_lehrerRechtsverhaeltnisDictionary.Value.ContainsKey(kz.ToString(CultureInfo.InvariantCulture)))
                return s_lehrerRechtsverhaeltnisDictionary.Value[kz.ToString(CultureInfo.InvariantCulture)].ToString();
        }

        return string.Empty;
    }

    /// <summary>
    /// neutral maps to an empty string, and any value outside the listed members, such as an
    /// integer cast to the enum, falls through to "-unbekannt-".
    /// </summary>
    public static string ToDisplayString(this MehrarbeitsArt art)
        => art switch
        {
            MehrarbeitsArt.neutral => string.Empty,
            MehrarbeitsArt.TeilzeitPositiv => "Teilzeit Positiv",
            MehrarbeitsArt.TeilzeitNegativ => "Teilzeit Negativ",
            MehrarbeitsArt.Verrechnet => "Teilzeit Verrechnet",
            MehrarbeitsArt.VollzeitPositiv => "Vollzeit Positiv",
            MehrarbeitsArt.VollzeitNegativ => "Vollzeit Negativ",
            _ => "-unbekannt-",
        };
}
