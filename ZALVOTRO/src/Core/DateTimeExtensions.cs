/*
 * Adds C# extension members to DateTime that classify a value against the local current date:
 * same, next or previous day, Monday-to-Sunday week, or calendar month. Only the date part is
 * compared, so time of day does not change the result. The last-week and next-week tests shift the
 * value by seven days and reuse the current-week test.
 */
namespace ZALVOTRO.Core;

public static class DateTimeExtensions
{
    extension(DateTime value)
    {
        public TimeOnly ToTimeOnly() => TimeOnly.FromDateTime(value);
        public DateOnly ToDateOnly() => DateOnly.FromDateTime(value);

        public bool IsToday => value.Date == DateTime.Today;

        public bool IsTomorrow => value.Date == DateTime.Today.AddDays(1);

        public bool IsYesterday => value.Date == DateTime.Today.AddDays(-1);

        public bool IsThisWeek
        {
            get
            {
                var today = DateTime.Today;
                // Uses the same Monday offset as DateOnly.LastMonday: a Sunday steps back six days
                // to the Monday that starts its week.
                var startOfWeek = today.AddDays(-(((int)today.DayOfWeek - 1 + 7) % 7));
                var endOfWeek = startOfWeek.AddDays(6);
                return value.Date >= startOfWeek && value.Date <= endOfWeek;
            }
        }

        public bool IsLastWeek => (value.AddDays(7)).IsThisWeek;

        public bool IsNextWeek => (value.AddDays(-7)).IsThisWeek;

        public bool IsThisMonth
        {
            get
            {
                var today = DateTime.Today;
                return value.Year == today.Year && value.Month == today.Month;
            }
        }

        public bool IsLastMonth
        {
            get
            {
                // AddMonths handles the year boundary, so in January this checks December of the
                // previous year.
                var today = DateTime.Today.AddMonths(-1);
                return value.Year == today.Year && value.Month == today.Month;
            }
        }

        public bool IsNextMonth
        {
            get
            {
                var today = DateTime.Today.AddMonths(1);
                return value.Year == today.Year && value.Month == today.Month;
            }
        }

        public bool IsLessThanToday => value.Date < DateTime.Today;

        public bool IsGreaterThanToday => value.Date > DateTime.Today;

        public DateTime LastDayInMonth
        {
            get
            {
                var year = value.Year;
                var month = value.Month;
                // The result is midnight of the month's last day; the time of value is dropped.
                return new DateTime(year, month, DateTime.DaysInMonth(year, month));
            }
        }
    }
}
