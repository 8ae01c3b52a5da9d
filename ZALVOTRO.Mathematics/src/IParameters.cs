using System.Collections.Generic;

namespace ZALVOTRO.Mathematics;

/// <summary>
/// Read-only list of the argument values passed to a function or operator.
/// </summary>
public interface IParameters : IReadOnlyList<object?>
{
}
