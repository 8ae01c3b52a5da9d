using System.ComponentModel.DataAnnotations.Schema;
using System.Diagnostics;
using ZALVOTRO.Collections.ObjectModel;
using ZALVOTRO.School.Untis.Abstraction;
using ZALVOTRO.School.Untis.Collections;

namespace ZALVOTRO.School.Untis;

/// <summary>
///     Repräsentiert eine Schülergruppe aus der GPU023 Datei.
/// </summary>
[Table(FileName)]
[DebuggerDisplay(value:"{Name} ({Fach?.Name})")]
public class Schülergruppe(Stundenplan plan, string name) : NamedGlobalUntisElement(plan: plan, name: name), IStudentGroup
{
	/// <summary>Der Name der Datei.</summary>
	public const string FileName = "GPU023.TXT";

	/// <summary>Der Langname.</summary>
	public string Langname { get; private set; } = string.Empty;

	/// <summary>
	///     Das Fach.
	/// </summary>
	public Fach? Fach { get; private set; }

	/// <summary>
	///     Die zugeordneten Schulklassen.
	/// </summary>
	public KlassenCollection Klassen { get; } = new(plan: plan);

	/// <summary>
	///     Ergibt die Schüler der zugeordneten Schulklassen.
	/// </summary>
	public IEnumerable<IStudent> GetStudents()
		=> this.Plan.Studenten.Where(student => student.Klasse is not null && this.Klassen.Contains(item: student.Klasse));

	/// <inheritdoc />
	public override string? ToString()
	{
		return this.Name;
	}

	/// <inheritdoc />
	internal override void Import(ReadOnlySpan<string> cells)
	{
		// 1: Kuerzel, 2: Langname, 3: Lernfach, 4: Schulklasse(n)
		this.TestCellCount(cells: cells, expectedCount: 4);

		// The name is overwritten from the row, so the constructor name only counts until import.
		this.Name = cells[index: 0];
		this.Langname = cells[index: 1];
		if (string.IsNullOrEmpty(value: cells[index: 2]))
		{
			this.Fach = null;
		}
		else
		{
			this.Fach = this.Plan.Fächer.GetOrAdd(key: cells[index: 2], value: new(plan: this.Plan, name: cells[index: 2]));
		}

		// The class list is rebuilt; cell 3 holds class names separated by tildes and is resolved
		// through the plan's classes.
		this.Klassen.Clear();
		if (string.IsNullOrEmpty(value: cells[index: 3]) == false)
		{
			this.Klassen.ParseTildeSeperated(value: cells[index: 3].AsSpan(), dictionary: this.Plan.Klassen);
		}
	}
}
