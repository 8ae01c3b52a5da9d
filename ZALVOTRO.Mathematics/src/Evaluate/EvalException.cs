/*
 * Exception type for evaluation failures, such as EvalMembers finding no overload that accepts the
 * arguments.
 */
using System;

namespace ZALVOTRO.Mathematics.Evaluate;

public class EvalException : Exception
{
    public EvalException()
    {
    }

    public EvalException(string message)
        : base(message)
    {
    }

    public EvalException(string message, Exception innerException)
        : base(message, innerException)
    {
    }
}
