/*
 * Holds the outcome of one statistics run: counts of school days, absences and events, the notices
 * with their error and warning totals, the report rows, the raw data and three observable row
 * collections D1, D2 and D3.
 */
using System.Collections.ObjectModel;
using ZALVOTRO.UntisTool.Models;

namespace ZALVOTRO.UntisTool.Modul.UntStat.Models;

public sealed class UntStatResult
{
    /// <summary>
    /// Unlike the other members this one has a setter, so it can still change after construction.
    /// </summary>
    public required int AnzahlSchultage { get; set; }
    public int AnzahlAbsenzen { get; init; }
    public int AnzahlVeranstaltungen { get; init; }
    public required IReadOnlyList<UntStatNotice> Notices { get; init; }
    public required int ErrorCount { get; init; }
    public required int WarningCount { get; init; }
    public required ICollection<UntStatItem> Report { get; init; }
    public required UntStatData[] Data { get; init; }
    public required ObservableCollection<UntStatDataDRow> D1 { get; init; }
    public required ObservableCollection<UntStatDataDRow> D2 { get; init; }
    public required ObservableCollection<UntStatDataDRow> D3 { get; init; }
}
