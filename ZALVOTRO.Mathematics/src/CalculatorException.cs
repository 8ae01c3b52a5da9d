/*
 * Exception type for calculator failures, whose three constructors pass message and inner
 * exception through to Exception.
 */
using System;

namespace ZALVOTRO.Mathematics;

public class CalculatorException : Exception
{
    public CalculatorException()
        : base()
    {
    }

    public CalculatorException(string message)
        : base(message)
    {
    }

    public CalculatorException(string message, Exception innerException)
        : base(message, innerException)
    {
    }
}
