using System.Diagnostics;
using ZALVOTRO.Core;
using ZALVOTRO.School.Untis.Abstraction;
using ZALVOTRO.School.Untis.Collections;

namespace ZALVOTRO.School.Untis;

/// <summary>Repräsentiert eine Konkrete Periode.</summary>
[DebuggerDisplay(value: "{ToString(),nq}")]
public class Periode : NamedGlobalUntisElement
{
	public override string ToString(string? format, IFormatProvider? formatProvider)
	{
		// Only the "G" format adds the date range, for example "P1 (01.09 - 31.01)"; all other
		// formats go to the base.
		if (format is null || format.Equals(value: "G", comparisonType: StringComparison.OrdinalIgnoreCase) == false)
		{
			return base.ToString(format: format, formatProvider: formatProvider);
		}

		return $"{this.Name} ({this.Date.Start:dd.MM} - {this.Date.End:dd.MM})";
	}

	/// <summary>Gibt den Langnamen.</summary>
	public string Langname { get; private set; } = string.Empty;

	/// <summary>Initialisiert eine neue Instanz der <see cref="Periode" />-Klasse.</summary>
	public Periode(Stundenplan plan, string name)
		: base(plan: plan, name: name)
	{
		// Fails early, before the collections are built on the plan.
		ArgumentNullException.ThrowIfNull(argument: plan);

		this.Unterrichte = new UnterrichtsCollection(plan: plan);
		this.Unterrichtsfolgen = new(plan: plan);
		this.Pausenaufsichten = new PausenaufsichtsCollection(plan: plan);
	}

	public Periode? MutterPeriode { get; private set; }

	/// <summary>
	///     Die ID der Periode.
	/// </summary>
	public int ID { get; set; }

	/// <summary>
	///     Ob die Periode einen fixen Stundenplan hat.
	/// </summary>
	public bool IsFixed { get; private set; }

	/// <summary>Zeitraum.</summary>
	public Range<DateOnly> Date { get; set; }

	/// <summary>Unterrichte.</summary>
	public UnterrichtsCollection Unterrichte { get; }

	/// <summary>Pausenaufsichten.</summary>
	public PausenaufsichtsCollection Pausenaufsichten { get; }

	/// <summary>
	///     Gibt die Liste der Unterrichtsfolgen an, die für die gelöschten Stunden im Stundenplan verwendet werden.
	/// </summary>
	public NamedPeriodicUntisElementCollection<Unterrichtsfolge> Unterrichtsfolgen { get; }

	/// <summary>
	/// Liest den Periodensatz der master.txt: 0 Name, 1 Langname, 2 Von, 3 Bis (JJJJMMTT),
	/// 4 Mutterperiode (Name einer zuvor gelesenen Periode), 5 Fixiert ("1").
	/// </summary>
	internal override void Import(ReadOnlySpan<string> cells)
	{
		TestCellCount(cells: cells, expectedCount: 4);
		this.Langname = cells[index: 1];
		this.Date = new(cells[index: 2].ParseUntisDate(), cells[index: 3].ParseUntisDate());
		string mutter = cells.Length > 4 ? cells[index: 4] : string.Empty;
		this.MutterPeriode = string.IsNullOrEmpty(value: mutter) == false
			? this.Plan.Perioden.Find(match: periode => periode.Name == mutter)
			: null;
		this.IsFixed = cells.Length > 5 && cells[index: 5] == "1";
	}

	/// <summary>
	/// Whether the date lies within this period's range.
	/// </summary>
	public bool Contains(DateOnly date)
	{
		return this.Date.Contains(other: date);
	}
}
