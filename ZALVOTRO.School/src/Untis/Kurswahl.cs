/*
 * Represents a student's course choice, with optional links to student, Unterricht, subject and
 * class plus a list of alternative courses, and writes it out as one CSV row.
 */
using ZALVOTRO.School.Untis.Collections;
using ZALVOTRO.Text.CSV;
using System.ComponentModel;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace ZALVOTRO.School.Untis;

[Table(FileName)]
public class Kurswahl
{
	public const string FileName = "GPU015.txt";

	public Student? Student { get; internal set; }

	public Unterricht? Unterricht { get; internal set; }

	public Fach? Fach { get; internal set; }

	public string? Unterrichtsalias { get; internal set; }

	public Klasse? Klasse { get; internal set; }

	public int? Studentennummer { get; internal set; }

	[Display(Name = "AlternativKurse")]
	public string AlternativKurseText => string.Join("; ", AlternativKurse.Select(k => k.ToString()));

	internal IEnumerable<string> Export(CSVLineSettings exportSettings)
	{
		// Alternatives fill three columns only when present: their Unterricht numbers, the first
		// subject of each Unterricht, and their priorities, each joined with '~'. For example,
		// numbers 12 and 15 give "12~15". With no alternatives, these columns get null.
		bool hasAlternate = this.AlternativKurse.Count > 0;
		yield return new CSVLine(exportSettings)
			// Student
			.Append(Student?.Name)
			// Unterrichtsnummer
			.Append(Unterricht?.Number)
			// Wahlfach
			.Append(Fach?.Name)
			// Wahlfach Einrichtung
			.Append()
			// Klasse
			.Append(Klasse?.Name)
			// Statistikflag
			.Append(Statistikkennzeichen.ToString())
			.Append()
			.Append()
			.Append()
			.Append(hasAlternate ? string.Join("~", AlternativKurse.Select(a => a.Unterricht.Number)) : null)
			.Append(hasAlternate ? string.Join("~", AlternativKurse.Select(a => a.Unterricht.Fächer.First())) : null)
			.Append()
			.Append(hasAlternate ? string.Join("~", AlternativKurse.Select(a => a.Priorität)) : null)
			.ToString();
	}

	public Statistikkennzeichen Statistikkennzeichen { get; internal set; } = Statistikkennzeichen.Empty;

	[Browsable(false)]
	public ICollection<AlternativKurs> AlternativKurse { get; } = [];
}
