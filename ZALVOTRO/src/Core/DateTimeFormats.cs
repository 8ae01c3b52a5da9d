/*
 * Flags where DateTime combines Date and Time, giving value three.
 */
namespace ZALVOTRO.Core;
[Flags]
public enum DateTimeFormats
{
    Date = 1,
    Time = 2,
    DateTime = Date | Time
}
