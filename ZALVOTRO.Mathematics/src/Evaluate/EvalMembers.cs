/*
 * Overload set: Invoke calls the first member, in list order, whose Match accepts the arguments,
 * and throws EvalException when none does.
 */
using System.Collections.Generic;

namespace ZALVOTRO.Mathematics.Evaluate;

internal sealed class EvalMembers : List<EvalMemberInfo>
{
    public object? Invoke(object?[] parameter)
    {
        foreach (var member in this)
        {
            if (member.Match(parameter)) return member.Invoke(parameter);
        }
        throw new EvalException("Keine Funktion mit passenden Parametern gefunden!");
    }
}
