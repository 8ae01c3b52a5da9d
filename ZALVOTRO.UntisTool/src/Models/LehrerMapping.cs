/*
 * Maps a teacher to a string key and exposes its Untis data, read through PeriodicValue, as
 * properties kept out of JSON. Only the name, the count of other schools and three ignore flags
 * are stored and serialized. Rechtsverhältnis is resolved through a lookup dictionary taken once
 * from the service container and shared by every instance. The methods ending in At find the
 * period containing a given month in the teacher's plan, and they return null when there is none.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Globalization;
using System.Text.Json.Serialization;
using CommunityToolkit.Mvvm.DependencyInjection;
using ZALVOTRO.Core;
using ZALVOTRO.School.Untis;
using ZALVOTRO.UntisTool.Modul.LBV;
using ZALVOTRO.UntisTool.Services;

namespace ZALVOTRO.UntisTool.Models;

public class LehrerMapping : UntisMapping<Lehrer, string>
{
    /// <summary>
    /// Built on the first read of Rechtsverhältnis, so a LookupService must be registered in
    /// Ioc.Default by then.
    /// </summary>
    private static readonly Lazy<IDictionary<string, string>> s_lehrerRechtsverhaeltnisDictionary =
        new(() => Ioc.Default.GetRequiredService<LookupService>().LehrerRechtsverhältnisDictionary);

    private int _andereSchulen;
    private bool _isIgnoredASD;
    private bool _isIgnoredLBV;
    private bool _isIgnoredUntStat;

    public LehrerMapping()
    {
    }

    /// <summary>
    /// Alias of the mapping key, so setting Name changes Key.
    /// </summary>
    public string Name
    {
        get => Key;
        set => Key = value;
    }

    [JsonIgnore] public string? Nachname => PeriodicValue(UntisElement?.Nachname);

    [JsonIgnore] public string? Vorname => PeriodicValue(UntisElement?.Vorname);

    [JsonIgnore] public string? Alias => PeriodicValue(UntisElement?.Alias);

    [JsonIgnore] public DateOnly? Geburtdatum => PeriodicValue(UntisElement?.Geburtstag);

    [JsonIgnore] public string? EMail => PeriodicValue(UntisElement?.EMail);

    [JsonIgnore] public Statistikkennzeichen? Statistikkennzeichen => PeriodicValue(UntisElement?.Statistikkennzeichen);

    [JsonIgnore] public string? Personalnummer => PeriodicValue(UntisElement?.Personalnummer);

    [JsonIgnore]
    public string? Rechtsverhältnis
    {
        // Returns null without a Statistikkennzeichen. Otherwise it returns the lookup entry for
        // the first code, in enumeration order, that the dictionary knows, or an empty string if
        // none matches. For example, with codes 3 and 5 where only 5 is in the dictionary, it
        // returns the entry for "5".
        get
        {
            if (Statistikkennzeichen is null)
            {
                return null;
            }

            var dic = s_lehrerRechtsverhaeltnisDictionary.Value;

            foreach (var statistikkennzeichen in Statistikkennzeichen.Value)
            {
                if (dic.TryGetValue(statistikkennzeichen.ToString(CultureInfo.InvariantCulture), out var ret))
                {
                    return ret;
                }
            }

            return string.Empty;
        }
    }

    [JsonIgnore] public int? Vergütungsschlüssel => (int?)PeriodicValue(UntisElement?.Stundensatz);

    [JsonIgnore] public double? WochenSoll => PeriodicValue(UntisElement?.WochenSoll);

    [DefaultValue(0)]
    public int AndereSchulen
    {
        get => _andereSchulen;
        set => SetProperty(ref _andereSchulen, value);
    }

    [JsonIgnore] public int? Schulnummer => UntisElement?.Plan.Schulnummer;

    /// <summary>
    /// A key of "?" makes this flag, like the two below, read as true. A set on such a mapping
    /// stores true even when false is passed.
    /// </summary>
    public bool IsIgnoredASD
    {
        get => _isIgnoredASD || Key == "?";
        set => SetProperty(ref _isIgnoredASD, value || Key == "?");
    }

    public bool IsIgnoredLBV
    {
        get => _isIgnoredLBV || Key == "?";
        set => SetProperty(ref _isIgnoredLBV, value || Key == "?");
    }

    public bool IsIgnoredUntStat
    {
        get => _isIgnoredUntStat || Key == "?";
        set => SetProperty(ref _isIgnoredUntStat, value || Key == "?");
    }

    /// <summary>
    /// Null when no period is selected or no element is mapped.
    /// </summary>
    [JsonIgnore] public bool? IsBeamter => Periode is not null ? UntisElement?.IsBeamter(Periode) : null;

    [JsonIgnore] public bool? IsReferendar => Periode is not null ? UntisElement?.IsReferendar(Periode) : null;

    [JsonIgnore] public bool? IsTeilzeit => Periode is not null ? UntisElement?.IsTeilzeit(Periode) : null;

    /// <summary>
    /// Null when there is no element or plan, or when GetPeriode returns null for the month, so the
    /// At methods can dereference UntisElement only after a period was found.
    /// </summary>
    private Periode? GetPeriodeAt(MonthYear month) => UntisElement?.Plan?.GetPeriode(month);

    public bool? IsTeilzeitAt(MonthYear month) => GetPeriodeAt(month) is { } p ? UntisElement!.IsTeilzeit(p) : null;
    public bool? IsReferendarAt(MonthYear month) => GetPeriodeAt(month) is { } p ? UntisElement!.IsReferendar(p) : null;
    public bool? IsBeamterAt(MonthYear month) => GetPeriodeAt(month) is { } p ? UntisElement!.IsBeamter(p) : null;
    public string? LBVNummerAt(MonthYear month) => GetPeriodeAt(month) is { } p ? UntisElement!.Personalnummer[p] : null;
    public string? RechtsverhältnisAt(MonthYear month) => GetPeriodeAt(month) is { } p ? UntisElement!.Rechtsverhältnis(p) : null;
}
