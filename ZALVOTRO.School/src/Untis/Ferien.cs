/*
 * Represents one holiday or public holiday of the timetable, held as a five-column Untis row:
 * short name, long name, start date, end date and an "F" marker for a Feiertag. Import and Export
 * use the same column order.
 */
using ZALVOTRO.Core;
using ZALVOTRO.School.Untis.Abstraction;
using ZALVOTRO.Text.CSV;
using ZALVOTRO.Text.Json;
using System.ComponentModel.DataAnnotations.Schema;
using System.Diagnostics.CodeAnalysis;

namespace ZALVOTRO.School.Untis;

[Table(FileName)]
public sealed class Ferien : NamedGlobalUntisElement, IJsonInclusionPolicy
{
	public const string FileName = "GPU018.TXT";

	public string Langname { get; [param: DisallowNull] set; } = "";

	public Ferien(Stundenplan plan, string name) : base(plan, name)
	{
	}

	static string[] IJsonInclusionPolicy.GetIncludedProperties(string useCase)
	{
		// The Export and Import use cases serialise the same four properties; any other use case
		// throws.
		return useCase switch { "Export" or "Import" => ["Name", "Langname", "Date", "IsFeiertag"], _ => throw new NotImplementedException() };
	}

	public Range<DateOnly> Date { get; set; }

	public bool IsFeiertag { get; set; }

	internal override void Import(ReadOnlySpan<string> cells)
	{
		TestCellCount(cells, 5);
		Name = cells[0];
		Langname = cells[1];
		Date = new Range<DateOnly>(UntisExtenstions.ParseUntisDate(cells[2]), UntisExtenstions.ParseUntisDate(cells[3]));
		// Only an exact, case-sensitive "F" marks a Feiertag; an empty or different cell leaves it
		// false.
		IsFeiertag = cells[4].Equals("F", StringComparison.Ordinal);
	}

	internal override IEnumerable<string> Export(CSVLineSettings exportSettings)
	{
		// Produces exactly one CSV line, with dates written as yyyyMMdd; a non-Feiertag writes
		// null in the fifth column, which Import reads back as false.
		yield return new CSVLine(exportSettings)
			.Append(Name)
			.Append(Langname)
			.Append(Date.Start, "yyyyMMdd")
			.Append(Date.End, "yyyyMMdd")
			.Append(IsFeiertag ? "F" : null)
			.ToString();
	}
}
