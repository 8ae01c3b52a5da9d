/*
 * Parses text as a boolean, yielding false for null or unparsable input.
 */
namespace ZALVOTRO.Core;

public static class BoolExtensions
{
    public static bool ParseOrDefault(this string value)
    {
        return bool.TryParse(value, out var result) && result;
    }
}
