/*
 * Holds one break-duty record: a corridor, a teacher, a weekday-and-hour slot and points, each
 * stored per period in PeriodicData. Import reads the record's five cells and turns the corridor
 * and teacher names into the plan's shared objects, creating any that are missing. It then writes
 * every value under the current period. ToString reads the values back for the plan's own period.
 */
using System.ComponentModel.DataAnnotations.Schema;
using ZALVOTRO.Collections.ObjectModel;
using ZALVOTRO.Core;
using ZALVOTRO.School.Untis.Abstraction;

namespace ZALVOTRO.School.Untis;

/// <summary>
///     Repräsentiert eine Pausenaufsicht aus der GPU009 Datei.
/// </summary>
[Table(FileName)]
public class Pausenaufsicht(Stundenplan plan) : CustomPeriodicUntisElement(plan)
{
	/// <summary>Der Name der Datei.</summary>
	public const string FileName = "GPU009.TXT";

	/// <summary>Der Gang.</summary>
	public PeriodicData<Gang?> Gang { get; } = new();

	/// <summary>Der Lehrer.</summary>
	public PeriodicData<Lehrer?> Lehrer { get; } = new();

	/// <summary>Tag und Stunde.</summary>
	public PeriodicData<DayAndHour> Position { get; } = new();

	/// <summary>Die Punkte der Pausenaufsicht.</summary>
	public PeriodicData<int> Punkte { get; } = new();

	/// <inheritdoc />
	public override string ToString()
	{
		Periode p = this.Plan.Periode;

		return p is not null
			? $"{this.Position[p]} in {this.Gang[p]?.Name ?? "?"} ({this.Lehrer[p]?.Name ?? "-"})"
			: $"Pausenaufsicht (Keine Periode)";
	}

	internal override void Import(ReadOnlySpan<string> cells)
	{
		// 0: Gangname, 1: Lehrername, 2: Tag, 3: Stunde, 4: Punkte
		this.TestCellCount(cells: cells, expectedCount: 5);

		// The period is read once, so all values below are stored under the same key.
		Periode period = this.CurrentPeriod;
		base.Import(cells: cells);

		if (string.IsNullOrEmpty(value: cells[index: 0]) == false)
		{
			this.Gang[period] =
				this.Plan.Gänge.GetOrAdd(key: cells[index: 0], value: new(plan: this.Plan, name: cells[index: 0]));
		}

		if (string.IsNullOrEmpty(value: cells[index: 1]) == false)
		{
			this.Lehrer[period] =
				this.Plan.Lehrer.GetOrAdd(key: cells[index: 1], value: new(plan: this.Plan, name: cells[index: 1]));
		}

		int day = cells[index: 2]
			.ParseOrDefault<int>();

		int hourIndex = cells[index: 3]
			.ParseOrDefault<int>();

		// The day number is reduced modulo 7 before the cast, so 3 becomes Wednesday and 7 becomes
		// 0, which DayOfWeek treats as Sunday.
		DayOfWeek dayOfWeek = (DayOfWeek)(day % 7);

		this.Position[period] = new(Day: dayOfWeek, Hour: hourIndex);

		this.Punkte[period] = cells[index: 4]
			.ParseOrDefault<int>();
	}
}
