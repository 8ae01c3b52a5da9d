/*
 * Holds a plan-wide named element with a long name and two boolean flags, IsMännlich and
 * IsWeiblich, bound to the Stundenplan given at construction.
 */
using ZALVOTRO.School.Untis.Abstraction;
using System.ComponentModel.DataAnnotations.Schema;

namespace ZALVOTRO.School.Untis;

public class Gang : NamedGlobalUntisElement
{
	public Gang(Stundenplan plan, string name) : base(plan, name)
	{
	}

	public string Langname { get; set; }

	public bool IsMännlich { get; set; }

	public bool IsWeiblich { get; set; }

	internal override void Import(ReadOnlySpan<string> cells)
	{
		throw new System.NotImplementedException();
	}
}
