namespace ZALVOTRO.Core;

using System.Text;
using ZALVOTRO.Text.CSV;

public static class StringExtensions
{
    /// <summary>
    /// Null, empty or unreadable text gives null.
    /// </summary>
    public static T? ParseOrNull<T>(this string? value, IFormatProvider? provider = null)
        where T : struct, IParsable<T> =>
        T.TryParse(value, provider, out var result) ? result : null;

    /// <summary>
    /// Null, empty or unreadable text gives def.
    /// </summary>
    public static T ParseOrDefault<T>(this string? value, T def = default!, IFormatProvider? provider = null)
        where T : IParsable<T> =>
        T.TryParse(value, provider, out var result) ? result : def;

    /// <summary>
    /// Reads a number with the given format, e.g. "1.5" with the invariant culture; unreadable text
    /// gives 0.
    /// </summary>
    public static double ParseOrDefault(this string? value, IFormatProvider? provider) =>
        value.ParseOrDefault(0d, provider);

    /// <summary>
    /// The first length characters, or the whole text when it is shorter.
    /// </summary>
    public static string Left(this string value, int length) =>
        value.Length <= length ? value : value[..length];

    /// <summary>
    /// Removes every occurrence of each given text.
    /// </summary>
    public static string Remove(this string value, params string[] toRemove)
    {
        foreach (var item in toRemove)
            value = value.Replace(item, string.Empty, StringComparison.Ordinal);
        return value;
    }

    /// <summary>
    /// Puts escapeChar before each occurrence of the given characters, e.g. a"b with '\\' and '"'
    /// gives a\"b.
    /// </summary>
    public static string Escape(this string value, char escapeChar, char[] chars)
    {
        var builder = new StringBuilder(value.Length);
        foreach (var c in value)
        {
            if (Array.IndexOf(chars, c) >= 0)
                builder.Append(escapeChar);
            builder.Append(c);
        }
        return builder.ToString();
    }

    /// <summary>
    /// Returns the text before the first separator and hands back the text after it in rest; without
    /// a separator the whole text is returned and rest becomes empty. "Muster Max Paul" with " "
    /// gives "Muster" and rest "Max Paul".
    /// </summary>
    public static string Split(this string value, ref string rest, string separator)
    {
        int index = value.IndexOf(separator, StringComparison.Ordinal);
        if (index < 0)
        {
            rest = string.Empty;
            return value;
        }

        var head = value[..index];
        rest = value[(index + separator.Length)..];
        return head;
    }

    /// <summary>
    /// Splits one CSV line into its cells, see <see cref="ParseText(ReadOnlySpan{char}, char, char, Span{string})"/>.
    /// </summary>
    public static IEnumerable<string> ParseText(this string line, CSVLineSettings settings)
    {
        ArgumentNullException.ThrowIfNull(settings);

        // A line never has more cells than delimiters plus one.
        var cells = new string[line.AsSpan().Count(settings.Delimiter) + 1];
        int count = line.AsSpan().ParseText(settings.Delimiter, settings.QuoteChar, cells);
        return cells[..count];
    }

    /// <summary>
    /// Splits one CSV line into cells and returns how many were written. Text between quote
    /// characters is taken literally, delimiters included, and a doubled quote character inside
    /// quotes stands for one quote: "a;""b""";c gives a;"b" and c. Cells beyond the length of
    /// cells are dropped.
    /// </summary>
    public static int ParseText(this ReadOnlySpan<char> line, char delimiter, char quote, Span<string> cells)
    {
        var cell = new StringBuilder();
        int count = 0;
        bool inQuotes = false;

        for (int i = 0; i < line.Length; i++)
        {
            char c = line[i];

            if (inQuotes)
            {
                if (c != quote)
                    cell.Append(c);
                else if (i + 1 < line.Length && line[i + 1] == quote)
                {
                    cell.Append(quote);
                    i++;
                }
                else
                    inQuotes = false;
            }
            else if (c == quote)
                inQuotes = true;
            else if (c == delimiter)
            {
                if (count < cells.Length)
                    cells[count++] = cell.ToString();
                cell.Clear();
            }
            else
                cell.Append(c);
        }

        if (count < cells.Length)
            cells[count++] = cell.ToString();

        return count;
    }
}
