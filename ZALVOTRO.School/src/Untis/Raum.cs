using System.ComponentModel.DataAnnotations.Schema;
using ZALVOTRO.Collections;
using ZALVOTRO.Collections.ObjectModel;
using ZALVOTRO.Core;
using ZALVOTRO.School.Untis.Abstraction;
using ZALVOTRO.School.Untis.Collections;
using ZALVOTRO.School.Untis.Contracts;
using ZALVOTRO.Text.CSV;

namespace ZALVOTRO.School.Untis;

/// <summary>
///     Repräsentiert einen Raum aus der GPU005 Datei.
/// </summary>
[Table(FileName)]
public class Raum : NamedPeriocUntisElement, ISupportsAbsenzen, IRoom
{
	/// <summary>Der Name der Datei.</summary>
	public const string FileName = "GPU005.TXT";

	/// <summary>Erzeugt eine neue Instanz.</summary>
	public Raum(Stundenplan plan, string name)
		: base(plan: plan, name: name)
	{
		this.Absenzen = [];
		this.Langname = new(defaultValue: string.Empty);
		this.Text = new(defaultValue: string.Empty);
		this.Kennzeichen = new(defaultValue: string.Empty);
		this.Ausweichraum = new();
		this.Beschreibung = new();
		// Each period gets its own list, because the import clears and fills it per period.
		this.Gänge = new(valueFactory: () => []);
		this.Raumgewicht = new();
		this.Kapazität = new();
		this.StatistikKennzeichen = new();
		this.Abteilungen = new(plan: plan);
	}

	/// <inheritdoc/>
	public ICollection<Absenz> Absenzen { get; }

	/// <summary>Der langer Name.</summary>
	public PeriodicData<string> Langname { get; }

	/// <summary>Der Name oder ein beliebiger Text.</summary>
	public PeriodicData<string> Text { get; }

	/// <summary>
	/// Die Kennzeichen des Raums.
	/// </summary>
	public PeriodicData<string> Kennzeichen { get; }

	/// <summary>Der Ausweichraum.</summary>
	public PeriodicData<Raum?> Ausweichraum { get; }
	
	/// <summary>
	/// Die Beschreibung.
	/// </summary>
	public PeriodicData<Beschreibung> Beschreibung { get; }

	/// <summary>
	///     Die Gänge an denen der Raum liegt.
	/// </summary>
	public PeriodicData<List<Gang>> Gänge { get; }

	/// <summary>
	///     Das Raumgewicht.
	/// </summary>
	public PeriodicData<int?> Raumgewicht { get; }

	/// <summary>
	///     Die maximale Anzahl an Schülern im Raum.
	/// </summary>
	public PeriodicData<int?> Kapazität { get; }

	/// <summary>
	///     Die Statistik-Kennzeichen des Raums.
	/// </summary>
	public PeriodicData<Statistikkennzeichen> StatistikKennzeichen { get; }

	/// <summary>
	///     Gibt an ob der Raum Zeitwünsche hat.
	/// </summary>
	public PeriodicHandler<bool> HasZeitwünsche =>
		new(p => CustomPlanElement.HasFlag(flags: this.Kennzeichen[p], flag: 'Z'));

	/// <summary>
	///     Die Erklärung der Kennzeichen.
	/// </summary>
	/// <remarks>
	/// <list type="bullet">
	///	<item><description>N Lehrer/Klasse wird im Stundenplan nicht angedruckt</description></item>
	///	<item><description>X Lehrer/Raum wird in WEBUntis ausgeblendet (gesperrt)</description></item>
	///	<item><description>i Wird von geteilten Stunden mit anderen Lehrer ausgeschlossen</description></item>
	///	<item><description>m Wird von geteilten Stunden mit anderen Lehrern bevorzugt</description></item>
	///	<item><description>Z Hat einen genauen Zeitwunsch</description></item>
	/// </list>
	/// </remarks>
	public PeriodicHandler<bool> IsMarked =>
		new(p => CustomPlanElement.HasFlag(flags: this.Kennzeichen[p], flag: 'm'));

	/// <summary>
	///     Die Erklärung der Kennzeichen.
	/// </summary>
	/// <remarks>
	/// <list type="bullet">
	///	<item><description>N Lehrer/Klasse wird im Stundenplan nicht angedruckt</description></item>
	///	<item><description>X Lehrer/Raum wird in WEBUntis ausgeblendet (gesperrt)</description></item>
	///	<item><description>i Wird von geteilten Stunden mit anderen Lehrer ausgeschlossen</description></item>
	///	<item><description>m Wird von geteilten Stunden mit anderen Lehrern bevorzugt</description></item>
	///	<item><description>Z Hat einen genauen Zeitwunsch</description></item>
	/// </list>
	/// </remarks>
	public PeriodicHandler<bool> IsFixed =>
		new(p => CustomPlanElement.HasFlag(flags: this.Kennzeichen[p], flag: 'X'));

	/// <summary>
	///     Die Erklärung der Kennzeichen.
	/// </summary>
	/// <remarks>
	/// <list type="bullet">
	///	<item><description>N Lehrer/Klasse wird im Stundenplan nicht angedruckt</description></item>
	///	<item><description>X Lehrer/Raum wird in WEBUntis ausgeblendet (gesperrt)</description></item>
	///	<item><description>i Wird von geteilten Stunden mit anderen Lehrer ausgeschlossen</description></item>
	///	<item><description>m Wird von geteilten Stunden mit anderen Lehrern bevorzugt</description></item>
	///	<item><description>Z Hat einen genauen Zeitwunsch</description></item>
	/// </list>
	/// </remarks>
	public PeriodicHandler<bool> IsNotPrintable =>
		new(p => CustomPlanElement.HasFlag(flags: this.Kennzeichen[p], flag: 'N'));

	public string? Alias { get; private set; }
	
	public AbteilungsCollection Abteilungen { get; }

	/// <inheritdoc />
	internal override IEnumerable<string> Export(Periode periode, CSVLineSettings exportSettings)
	{
		// The default factories decide whether stats and gänge can be null for a period that has
		// no import.
		Statistikkennzeichen stats = this.StatistikKennzeichen[periode];

		List<Gang> gänge = this.Gänge[periode];

		// The cell order follows the GPU005 layout; each empty Append keeps the place of a column
		// that is not written.
		CSVLine line = new CSVLine(settings: exportSettings)
			.Append(value: this.Name)
			.Append(value: this.Langname[periode])
			.Append(value: this.Ausweichraum[periode]?.Name)
			.Append(value: this.Kennzeichen[periode])
			.Append()
			.Append()
			.Append(value: this.Raumgewicht[periode])
			.Append(value: this.Kapazität[periode])
			.Append()


			.Append(value: gänge.ElementAtOrDefault(index: 0)?.Name)
			.Append(value: gänge.ElementAtOrDefault(index: 1)?.Name)

			.Append()

			.Append(value: this.Beschreibung[periode])
			.Append()

			.Append()
			.Append(value: stats.ElementAtOrNull(index: 0))
			.Append(value: stats.ElementAtOrNull(index: 1));

		// From main version 2022 on, one more empty column is appended at the end of the row.
		if (this.Plan.UntisVersion != null
			&& this.Plan.UntisVersion.Major >= 2022)
		{
			line.Append();
		}
        yield return line.ToString();
	}

	#region Methods

	/// <inheritdoc />
	internal override void Import(ReadOnlySpan<string> cells)
	{
		// Room rows need 17 cells; the period is taken before the base import.
		this.TestCellCount(cells: cells, expectedCount: 17);
		Periode periode = this.CurrentPeriod;
		base.Import(cells: cells);
		this.Langname[periode] = cells[index: 1];
		if (string.IsNullOrEmpty(value: cells[index: 2]) == false)
		{
			// An unknown alternative room is created from its label, so forward references work.
			this.Ausweichraum[periode] = this.Plan.Räume.FindOrCreate(key: cells[index: 2]);
		}

		this.Kennzeichen[periode] = cells[index: 3];
		// A cell that does not parse leaves the earlier weight or capacity for the period.
		if (int.TryParse(s: cells[index: 6], result: out int weight))
		{
			this.Raumgewicht[periode] = weight;
		}

		if (int.TryParse(s: cells[index: 7], result: out int capacity))
		{
			this.Kapazität[periode] = capacity;
		}

		// Departments are not periodic; cell 8 holds several names split by the import delimiter.
		this.Abteilungen.Clear();
		if (string.IsNullOrEmpty(value: cells[index: 8]) == false)
		{
			// Requires GPUImportSettings to be set, since it is accessed with the null-forgiving
			// operator.
			this.Abteilungen.AddRange(
				items: this.Plan.Abteilungen.FindOrCreate(keys: cells[index: 8]
					.Split(separator: this.Plan.GPUImportSettings!.LineSettings.Delimiter,
						options: StringSplitOptions.None)));
		}

		// The corridor list for the period is emptied first so that a second import does not add
		// duplicates.
		this.Gänge[periode]
			.Clear();

		if (string.IsNullOrEmpty(value: cells[index: 9]) == false)
		{
			this.Gänge[periode]
				.Add(item: this.Plan.Gänge.GetOrAdd(key: cells[index: 9],
					valueFactory: gangName => new(plan: this.Plan, name: gangName)));
		}

		if (string.IsNullOrEmpty(value: cells[index: 10]) == false)
		{
			this.Gänge[periode]
				.Add(item: this.Plan.Gänge.GetOrAdd(key: cells[index: 10],
					valueFactory: gangName => new(plan: this.Plan, name: gangName)));
		}


		// The statistic code from cell 15 is stored first and then cell 16 is appended to it.
		this.StatistikKennzeichen[periode] = (Statistikkennzeichen)cells[index: 15];
		this.StatistikKennzeichen[periode] += cells[index: 16];
	}

	#endregion

}
