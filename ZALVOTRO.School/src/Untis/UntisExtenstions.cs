/*
 * String extensions read Untis fields: dates in yyyyMMdd form, where "0" or "00000000" means no
 * date, and decimal values. ToUntisString writes dates back in the same form.
 */
using System.Globalization;
using ZALVOTRO.Core;

namespace ZALVOTRO.School.Untis
{
	public static class UntisExtenstions
	{
		extension(String value)
		{
			public DateOnly ParseUntisDate()
			{
				ArgumentNullException.ThrowIfNull(value);
				// Blank input and the null-date markers both fail here. The message tells an empty
				// field apart from a marker.
				return value.ParseUntisDateOrNull()
					?? throw new FormatException(String.IsNullOrWhiteSpace(value)
						? "Pflichtfeld Datum ist leer." : $"Pflichtfeld Datum ist nicht gesetzt ('{value}').");
			}

			public DateOnly? ParseUntisDateOrNull()
			{
				// Only blank input or a null marker yields null. Text that is present but
				// malformed throws instead.
				if (String.IsNullOrWhiteSpace(value) || value.IsUntisNullDate())
					return null;

				if (!DateOnly.TryParseExact(value.Trim(), "yyyyMMdd", CultureInfo.InvariantCulture, DateTimeStyles.None, out var result))
					throw new FormatException($"'{value}' ist kein gültiges Datum (erwartet: JJJJMMTT).");
				return result;
			}

			public Boolean IsUntisNullDate()
				=> value?.Trim() is "0" or "00000000";

			public double ParseUntisWert()
			{
				ArgumentNullException.ThrowIfNull(value);
				if (String.IsNullOrEmpty(value))
					return 0;
				// Values are compared as exact strings, so surrounding spaces skip the table.
				// Listed truncated decimals map to exact fractions, for example "0.667" to 2/3.
				// Any other text is parsed with the invariant culture, multiplied by 45, passed
				// through CommercialRound(1) and divided by 45. Unparsable text gives 0.
				return value switch
				{
					"1" or "1.0" or "1.00" or "1.000" or "1.0000" or "1.00000" => 1,
					"0.25000" => 0.25,
					"1.33" or "1.333" or "1.33000" or "1.33300" or "1.33330" or "1.33333" => 4.0 / 3.0,
					"1.44" or "1.444" or "1.44000" or "1.44400" or "1.44440" or "1.44444" => 13.0 / 9.0,
					"0.33" or "0.333" or "0.33000" or "0.33300" or "0.33330" or "0.33333" => 1.0 / 3.0,
					"0.66" or "0.67" or "0.666" or "0.667" or "0.66000" or "0.67000" or "0.66600" or "0.66700" or "0.66660" or "0.66670"
						or "0.66666" or "0.66667" => 2.0 / 3.0,
					"1.66" or "1.67" or "1.666" or "1.667" or "1.66000" or "1.67000" or "1.66600" or "1.66700" or "1.66660" or "1.66670"
						or "1.66666" or "1.66667" => 5.0 / 3.0,
					_ => Double.TryParse(value, NumberStyles.Float | NumberStyles.AllowThousands, NumberFormatInfo.InvariantInfo, out var parsed)
						? (parsed * 45).CommercialRound(1) / 45 : 0,
				};
			}
		}

		public static String ToUntisString(this DateOnly value)
			=> value.ToString("yyyyMMdd", CultureInfo.InvariantCulture);
	}
}
