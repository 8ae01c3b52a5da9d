/*
 * Carries one statistics run: the required inputs for a date range, with held lessons and
 * substitutions looked up by date and hour and free lessons by date, the accumulators the run
 * fills, and the output arrays it writes into.
 */
using ZALVOTRO.Core;
using ZALVOTRO.School;
using ZALVOTRO.School.NRW;
using ZALVOTRO.School.Untis;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;

namespace ZALVOTRO.UntisTool.Modul.UntStat.Models;

internal sealed class CalculationContext
{
	// Eingabedaten
	public required Stundenplan Stundenplan { get; init; }

    public required Range<DateOnly> Zeitraum { get; init; }
    public required ILookup<DateAndHour, GehalteneStunde> GehalteneStunden { get; init; }
    public required ILookup<DateAndHour, Vertretung> Vertretungen { get; init; }
    public required ILookup<DateOnly, StundeFrei> StundenFrei { get; init; }
    public required List<Absenz> AbsenzenImZeitraum { get; init; }
	public required SchulStufe? FesteSchulstufe { get; init; }

	// Kalkulationsobjekt
	public List<UntStatItem> Report { get; } = [];
    public List<UntStatNotice> Notices { get; } = [];
    /// <summary>
    /// SortedSet keeps these dates unique and in ascending order, so adding the same day twice has
    /// no effect.
    /// </summary>
    public SortedSet<DateOnly> FerientageOhneEintrag { get; } = [];
    public SortedSet<DateOnly> TageAusserhalbPerioden { get; } = [];
    public int AnzahlSchultage { get; set; }

	// Ausgabeobjekte
	public required UntStatData[] Data { get; init; }
	public required ObservableCollection<UntStatDataDRow>[] D { get; init; }
}
