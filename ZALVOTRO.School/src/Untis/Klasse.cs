/*
 * Describes a school class whose per-period values are kept in PeriodicData indexed by period:
 * long name, room, department, flags, factor, student counts and class teachers. Plan-wide values
 * such as Stufe, Alias and the date range sit beside them. Import fills the CurrentPeriod slots
 * from a row of at least 29 cells, resolving rooms, departments and teachers against the
 * Stundenplan. Query helpers find the Unterricht rows and held lessons that include the class.
 * Klassenteil and its keyed collection record one class's share of students by gender.
 */
using ZALVOTRO.Collections;
using ZALVOTRO.Contracts;
using ZALVOTRO.Core;
using ZALVOTRO.School.Untis.Abstraction;
using ZALVOTRO.School.Untis.Collections;
using ZALVOTRO.School.Untis.Contracts;
using ZALVOTRO.Text.CSV;
using System.Collections.ObjectModel;
using System.ComponentModel.DataAnnotations.Schema;
using System.Diagnostics;
using System.Diagnostics.CodeAnalysis;

namespace ZALVOTRO.School.Untis;

[Table(FileName)]
public class Klasse : NamedPeriocUntisElement, ISupportsAbsenzen, ISchoolClass, IStudentGroup
{

	public const string FileName = "GPU003.TXT";

	public PeriodicData<double> Faktor { get; } = new(1D);

	public PeriodicData<Abteilung?> Abteilung { get; } = new();

	protected PeriodicData<string?> Kennzeichen { get; } = new(string.Empty);

	public PeriodicData<string?> Langname { get; } = new(string.Empty);

	public string Stufe { get; private set; } = "";

	public PeriodicData<Raum?> Raum { get; } = new();

	public PeriodicData<ISet<Lehrer>> Klassenleitungen { get; } = new(() => new HashSet<Lehrer>());

	/// <summary>
	/// Student counts are stored as male, female and a third value, which Import always sets to
	/// zero.
	/// </summary>
	public PeriodicData<int[]> AnzahlSchüler { get; } = new([0, 0, 0]);

	public PeriodicData<int?> Klassengruppe { get; } = new();

	public ICollection<Klasse> Hauptklasse { get; } = [];

	public ICollection<Absenz> Absenzen { get; } = [];

	public Klasse(Stundenplan plan, string name) : base(plan, name)
	{
	}

#pragma warning disable
	IEnumerable<IStudent> IStudentGroup.GetStudents() => throw new NotImplementedException();

	public string? Alias { get; private set; }
#pragma warning restore

	public string AliasOrName => string.IsNullOrEmpty(Alias) ? Name : Alias;

	public NullableRange<DateOnly> Date { get; private set; }

	/// <summary>
	/// Each flag is computed on demand for a period from that period's Kennzeichen text and a
	/// single letter.
	/// </summary>
	public PeriodicHandler<bool> HasZeitwünsche => new(p => CustomPlanElement.HasFlag(Kennzeichen[p], 'Z'));

	public PeriodicHandler<bool> IsMarked => new(p => CustomPlanElement.HasFlag(Kennzeichen[p], 'm'));

	public PeriodicHandler<bool> IsFixed => new(p => CustomPlanElement.HasFlag(Kennzeichen[p], 'X'));

	public PeriodicHandler<bool> IsNotPrintable => new(p => CustomPlanElement.HasFlag(Kennzeichen[p], 'N'));

	public string Text { get; private set; }

	public Statistikkennzeichen StatistikKennzeichen { get; private set; }

	public Zeitraster Zeitraster { get; internal set; }

	internal override void Import(ReadOnlySpan<string> cells)
	{
		TestCellCount(cells, 29);
		base.Import(cells);
		Langname[CurrentPeriod] = cells[1];
		StatistikKennzeichen = (Statistikkennzeichen)cells[2];
		if (!string.IsNullOrEmpty(cells[3]))
			Raum[CurrentPeriod] = Plan.Räume.FindOrCreate(cells[3]);
		Kennzeichen[CurrentPeriod] = cells[4];
		// Klassengruppe is set only when the cell parses and InRange(1, 9) accepts it; otherwise
		// the period keeps its previous value.
		if (int.TryParse(cells[12], out int result) && result.InRange(1, 9))
			Klassengruppe[CurrentPeriod] = result;
		Stufe = cells[13];
		if (!string.IsNullOrEmpty(cells[14]))
			Abteilung[CurrentPeriod] = Plan.Abteilungen.FindOrCreate(cells[14]);
		// Empty or unparsable counts become zero.
		if (!int.TryParse(cells[16], out int weiblich))
			weiblich = 0;
		if (!int.TryParse(cells[17], out int männlich))
			männlich = 0;
		AnzahlSchüler[CurrentPeriod] = [männlich, weiblich, 0];
		Date = new(
					UntisExtenstions.ParseUntisDateOrNull(cells[19]),
					UntisExtenstions.ParseUntisDateOrNull(cells[20])
		);
		// The marks in cells[25] are combined with those parsed from cells[2] through the type's +
		// operator.
		StatistikKennzeichen += cells[25];
		Faktor[CurrentPeriod] = UntisExtenstions.ParseUntisWert(cells[27]);
		Alias = cells[28];
		ISet<Lehrer> klassenleitungen = Klassenleitungen[CurrentPeriod];
		// Class teachers for the period are replaced on each import, not merged. The optional
		// cells[29] holds a comma-separated list whose trimmed names are created in the plan if
		// they are unknown.
		klassenleitungen.Clear();
		if (cells.Length > 29 && !string.IsNullOrEmpty(cells[29]))
		{
			foreach (string rawteacher in cells[29].Split(',', StringSplitOptions.RemoveEmptyEntries | StringSplitOptions.TrimEntries))
				klassenleitungen.Add(Plan.Lehrer.FindOrCreate(rawteacher));
		}
	}

	public IEnumerable<UnterrichtsZeile> GetUnterrichtszeilen(Periode periode)
	{
		// Returns every Unterricht row of the given period whose classes include this class,
		// evaluated lazily.
		if (periode is null)
			throw new ArgumentNullException(nameof(periode));
		else
			return periode.Unterrichte.SelectMany(u => u.Rows).Where(r => r.Klassen.Contains(this));
	}

	public IEnumerable<GehalteneStunde> GetGehalteneStunden(Range<DateOnly> range)
	{
		// Only groups whose key date lies in the range are scanned; from those, the lessons
		// listing this class are kept.
		return from gruppe
		in Plan.GehalteneStunden
			   where range.Contains(gruppe.Key.Date)
			   from stunde in gruppe
			   where stunde.Klassen.Contains(this)
			   select stunde;
	}
}

[DebuggerDisplay(@"{ToString(),nq}")]
public class Klassenteil
{
	public override string ToString() => $"{Klasse.Name} ({Schüler})";

	public required Klasse Klasse { get; init; }

	public int SchülerMännlich { get; set; }

	public int SchülerWeiblich { get; set; }

	public int SchülerDivers { get; set; }

	/// <summary>
	/// The sum of the three counts, for example 12 + 14 + 1 = 27.
	/// </summary>
	public int Schüler => SchülerMännlich + SchülerWeiblich + SchülerDivers;

	public Klassenteil()
	{
	}
}

public class KlassenteilCollection : KeyedCollection<Klasse, Klassenteil>
{
	/// <summary>
	/// The class is the key, so each class can occur only once; adding a second part for the same
	/// class throws.
	/// </summary>
	protected override Klasse GetKeyForItem(Klassenteil item)
	{
		ArgumentNullException.ThrowIfNull(item, nameof(item));
		return item.Klasse;
	}
}
