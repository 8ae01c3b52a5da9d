/*
 * Adds C# extension members to DateOnly for calendar arithmetic: Monday-based weeks, month bounds,
 * field replacement and birthday rollover. ISO week numbers go through a midnight DateTime, and
 * members that read today use the local clock.
 */
using System.Globalization;

namespace ZALVOTRO.Core;

public static class DateOnlyExtensions
{
    extension(DateOnly value)
    {
        public bool IsToday => value.Equals(DateOnly.FromDateTime(DateTime.Today));

        public DateOnly LastMonday
        {
            get
            {
                // Days back to Monday: Sunday (0) gives -6, Monday gives 0 and Wednesday gives -2;
                // adding 7 keeps the modulus non-negative.
                int d = -(((int)value.DayOfWeek - 1 + 7) % 7);
                return value.AddDays(d);
            }
        }

        public DateOnly NextBirthday
        {
            get
            {
                var d = DateOnly.FromDateTime(DateTime.Today);

                var years = d.Year - value.Year;

                // Moves to next year only if this year's anniversary has already passed, so a
                // birthday falling today returns today.
                if (value.Month < d.Month || (value.Month == d.Month && value.Day < d.Day))
                {
                    years += 1;
                }

                return value.AddYears(years);
            }
        }

        public static DateOnly Today => DateOnly.FromDateTime(DateTime.Today);

        public Range<DateOnly> Week
        {
            get
            {
                value = value.LastMonday;

                return new Range<DateOnly>(value, value.AddDays(6));
            }
        }
        public int WeekOfYear => ISOWeek.GetWeekOfYear(value.ToDateTime());

        public DateTime ToDateTime()
        {
            // DayNumber counts days from the first day of the calendar, so this gives midnight of
            // the same date with unspecified kind.
            return new(value.DayNumber * TimeSpan.TicksPerDay);
        }

        public int DaysInMonth => DateTime.DaysInMonth(value.Year, value.Month);

        public DateOnly LastDayInMonth => new(value.Year, value.Month, value.DaysInMonth);

        public Range<DateOnly> FullMonth => new(value.SetDay(1), value.LastDayInMonth);

        // These setters throw when the day does not exist, such as day 31 in a 30-day month.
        public DateOnly SetDay(int day) => new(value.Year, value.Month, day);

        public DateOnly SetMonth(int month) => new(value.Year, month, value.Day);

        public DateOnly SetYear(int year) => new(year, value.Month, value.Day);

        public int MonthBetween(DateOnly other)
        {
            // Counts whole calendar months and ignores days: November to February of the next year
            // gives 3, and the result is negative when other is earlier.
            return (other.Year * 12 + other.Month) - (value.Year * 12 + value.Month);
        }
    }
}
