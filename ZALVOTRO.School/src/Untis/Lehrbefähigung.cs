using System.ComponentModel.DataAnnotations.Schema;
using ZALVOTRO.Collections.ObjectModel;
using ZALVOTRO.Core;
using ZALVOTRO.School.Untis.Abstraction;

namespace ZALVOTRO.School.Untis;

/// <summary>
///     Repräsentiert eine Lehrbefähigungen aus der GPU008 Datei.
/// </summary>
[Table(FileName)]
public class Lehrbefähigung(Stundenplan plan) : CustomPeriodicUntisElement(plan)
{
	/// <summary>Der Name der Datei.</summary>
	public const string FileName = "GPU008.TXT";

	/// <summary>Der Name des Fachs</summary>
	public string FachName { get; private set; } = string.Empty;

	/// <inheritdoc />
	public override string ToString()
	{
		// ReSharper disable once BadBracesSpaces
		return $"{FachName} ({this.Stufe})";
	}

	/// <summary>Die Klassenstufen.</summary>
	public NullableRange<int> Stufe { get; private set; }

	/// <inheritdoc />
	internal override void Import(ReadOnlySpan<string> cells)
	{
		// 1: Lehrkraft, 2: Fach, 3: MinKlasse, 4: MaxKlasse
		this.TestCellCount(cells: cells, expectedCount: 4);

		// The first cell names the teacher; the teacher is created on first mention, so
		// qualifications may be read before the teacher file.
		string lehrerName = cells[index: 0];

		// Lehrer holen oder anlegen
		Lehrer lehrer = this.Plan.Lehrer.GetOrAdd(key: lehrerName, value: new(plan: this.Plan, name: lehrerName));

		// Fach setzen
		this.FachName = cells[index: 1];

		// Range parsen
		this.Stufe = (cells[index: 2], cells[index: 3]).TryParse<int>();

		// In Collection hinzufügen
		lehrer.Lehrbefähigungen[this.CurrentPeriod]
			.Add(item: this);
	}
}
