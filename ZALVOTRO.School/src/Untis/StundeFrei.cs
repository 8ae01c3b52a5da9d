/*
 * Reads one CSV line into a date, the set of its period numbers and an optional absence reason,
 * which is found or added in the plan's reason list.
 */
using ZALVOTRO.Collections.ObjectModel;
using ZALVOTRO.School.Untis.Abstraction;
using ZALVOTRO.Text.CSV;
using ZALVOTRO.Linq;

namespace ZALVOTRO.School.Untis;

public class StundeFrei : CustomPlanElement
{
	public DateOnly Datum { get; set; }
	public HashSet<int> Stunden { get; } = [];
	public Absenzgrund? Absenzgrund { get; set; }

	public StundeFrei(Stundenplan plan) : base(plan)
	{
	}

	public override string ToString()
	{
		return $"{Datum} - {Absenzgrund?.Name ?? "Unbekannt"} - ({Stunden.ToShortString()})";
	}

	internal override void Import(ReadOnlySpan<string> cells)
	{

		TestCellCount(cells, 3);
		Datum = cells[1].ParseUntisDate();
		Stunden.Clear();
		var einträge= cells[2].Split(',', StringSplitOptions.RemoveEmptyEntries);
		// Offset is 1 unless NullteStunde is exactly false (null also counts), so cell "1,3" gives
		// periods 0 and 2.
		int versatz= Plan.NullteStunde != false ? 1 : 0;
		foreach (var item in einträge)
		{
			if (int.TryParse(item.Trim('"'), System.Globalization.NumberStyles.Integer, System.Globalization.CultureInfo.InvariantCulture, out int stunde))
			{ 
				Stunden.Add(stunde- versatz);
			}
		}
		// A missing or empty fourth cell leaves no reason.
		Absenzgrund = cells.Length > 3 && !string.IsNullOrEmpty(cells[3])
					? Plan.Absenzgründe.GetOrAdd(cells[3], (name) => new(Plan, name))
					: null;
	}
}
