/*
 * Read-only view of one entry: plan, date-hour position, numeric value, text.
 */
using ZALVOTRO.Mathematics;

namespace ZALVOTRO.School.Untis;

public interface IMehrarbeitsItem
{
    Stundenplan Plan { get; }

    DateAndHour Position { get; }

    double Wert { get; }

    string Text { get; }
}
