/*
 * Declares an empty service class with only a parameterless constructor.
 */
using ZALVOTRO.School.Untis;

namespace ZALVOTRO.School.Untis;

public class PlanService
{
	public PlanService()
	{
	}

}
