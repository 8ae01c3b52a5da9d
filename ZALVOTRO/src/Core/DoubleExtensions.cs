/*
 * Wraps Math.Floor and Math.Round as extension methods on double.
 */
namespace ZALVOTRO.Core;

public static class DoubleExtensions
{
    public static double Floor(this double value) => Math.Floor(value);

    /// <summary>
    /// Math.Round defaults to banker's rounding: 2.5 becomes 2 and 3.5 becomes 4.
    /// </summary>
    public static double Round(this double value) => Math.Round(value);

    public static double Round(this double value, int digits) => Math.Round(value, digits);

    public static double Round(this double value, int digits, MidpointRounding mode) => Math.Round(value, digits, mode);

    public static double Round(this double value, MidpointRounding mode) => Math.Round(value, mode);

    /// <summary>
    /// Midpoints round away from zero instead: 2.5 becomes 3 and -2.5 becomes -3.
    /// </summary>
    public static double CommercialRound(this double value, int digits) => Math.Round(value, digits, MidpointRounding.AwayFromZero);

    public static double CommercialRound(this double value) => Math.Round(value, MidpointRounding.AwayFromZero);
}
