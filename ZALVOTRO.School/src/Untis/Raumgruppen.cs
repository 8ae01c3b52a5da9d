using ZALVOTRO.School.Untis.Abstraction;

namespace ZALVOTRO.School.Untis;

/// <summary>
///     Repräsentiert eine Raumgruppe.
/// </summary>
public class Raumgruppen : NamedGlobalUntisElement
{
	/// <summary>
	/// A named element with no data of its own.
	/// </summary>
	public Raumgruppen(Stundenplan plan, string name)
		: base(plan: plan, name: name)
	{
	}

	/// <summary>
	/// Der Satz trägt nur den Namen (Zelle 0), der schon der Schlüssel ist.
	/// </summary>
	internal override void Import(ReadOnlySpan<string> cells)
	{
		this.TestCellCount(cells: cells, expectedCount: 1);
	}
}
