/*
 * Extension and helper methods over sequences. They cover membership tests, copying into
 * zero-based arrays, running an action per item with optional error collection, and splitting
 * joined text back into items. Others generate, sample and shuffle sequences, or join items and
 * integer runs into text. The methods do not depend on each other, except for overloads that
 * forward to a fuller variant with a default argument.
 */
using System.ComponentModel.Design.Serialization;

namespace ZALVOTRO.Linq;
public static class EnumerableExtensions
{
    public static bool ContainsAny<TSource>(this IEnumerable<TSource> source, IEnumerable<TSource> values)
        => ContainsAny(source, values, null);

    /// <summary>
    /// Scans source once per value until one matches, so it costs up to values × source
    /// comparisons. An empty values gives false, and a null comparer means default equality.
    /// </summary>
    public static bool ContainsAny<TSource>(this IEnumerable<TSource> source, IEnumerable<TSource> values, IEqualityComparer<TSource>? comparer)
    {
        ArgumentNullException.ThrowIfNull(source);
        ArgumentNullException.ThrowIfNull(values);
        comparer ??= EqualityComparer<TSource>.Default;
        return values.Any(element => source.Contains(element, comparer));
    }

    /// <summary>
    /// Items are written one by one while source is enumerated, starting at index, so if it throws
    /// partway the items already copied stay in the array.
    /// </summary>
    public static void CopyTo<TSource>(this IEnumerable<TSource> source, TSource[] array, int index)
    {
        ArgumentNullException.ThrowIfNull(source);
        ArgumentNullException.ThrowIfNull(array);

        if (array.Rank != 1)
        {
            throw new ArgumentException("Mehrdimensionale Arrays sind nicht erlaubt!", nameof(array));
        }

        if (array.GetLowerBound(0) != 0)
        {
            throw new ArgumentException("Array muß Nullbasiert sein!", nameof(array));
        }

        ArgumentOutOfRangeException.ThrowIfNegative(index);

        foreach (var item in source)
        {
            ArgumentOutOfRangeException.ThrowIfLessThan(array.Length, index);
            array[index++] = item;
        }
    }

    /// <summary>
    /// Works like the generic CopyTo for untyped arrays; SetValue enforces the array's element
    /// type, so an item of the wrong type throws.
    /// </summary>
    public static void CopyTo(this System.Collections.IEnumerable source, Array array, int index)
    {
        ArgumentNullException.ThrowIfNull(source);
        ArgumentNullException.ThrowIfNull(array);

        if (array.Rank != 1)
        {
            throw new RankException("Nur Eindimensionale Arrays sind erlaubt!");
        }
        if (array.GetLowerBound(0) != 0)
        {
            throw new ArgumentException("Das Array muß nullbasiert sein!", nameof(array));
        }

        ArgumentOutOfRangeException.ThrowIfNegative(index);

        foreach (var item in source)
        {
            ArgumentOutOfRangeException.ThrowIfLessThan(array.Length, index);
            array.SetValue(item, index++);
        }
    }

    /// <summary>
    /// With collectException false, the first exception ends the loop. With true, every item is
    /// still run, and all failures are thrown afterwards in order in one AggregateException.
    /// </summary>
    public static void ForEach<T>(this IEnumerable<T> source, Action<T> action, bool collectException = false)
    {
        ArgumentNullException.ThrowIfNull(source);
        ArgumentNullException.ThrowIfNull(action);

        if (collectException == false)
        {
            foreach (var item in source)
                action(item);
        }
        else
        {
            List<Exception>? exceps = null;
            foreach (var item in source)
            {
                try
                {
                    action(item);
                }
                catch (Exception e)
                {
                    exceps ??= [];
                    exceps.Add(e);
                }
            }

            if (exceps is not null)
            {
                throw new AggregateException(exceps);
            }
        }
    }

    /// <summary>
    /// Splits on any character of separator, then rejoins the parts that lie inside quotes. With
    /// "," and quote "\"", the text a,"b,c",d gives a, b,c and d. An item whose quote never closes
    /// is not added to the result.
    /// </summary>
    public static IList<string> FromString(string joinedArray, string separator, string? quote, bool trim)
    {
        if (string.IsNullOrEmpty(joinedArray)) throw new ArgumentException("message", nameof(joinedArray));
        if (string.IsNullOrEmpty(separator)) throw new ArgumentException("message", nameof(separator));

        var result = new List<string>();

        var arrayParts = joinedArray.Split(separator.ToCharArray());
        var incomplete = false;
        var item = "";
        foreach (var part in arrayParts)
        {
            // The buffer is reset only after the previous part closed its item, so parts inside
            // quotes keep accumulating.
            if (incomplete == false) item = "";
            if (quote is not null)
            {
                var rep = part;
                while (rep.Contains(quote, StringComparison.Ordinal))
                {
                    var pos = rep.IndexOf(quote, StringComparison.Ordinal);
                    if (incomplete == false)
                    {
                        rep = rep.Substring(pos + 1);
                        incomplete = true;
                    }
                    else if (incomplete == true)
                    {
                        rep = rep.Substring(0, pos);
                        incomplete = false;
                    }
                }
                item += rep;
            }
            else
            {
                item = part;
            }

            if (incomplete == false)
            {
                if (trim) item = item.Trim();
                result.Add(item);
            }
            else
            {
                // Puts back the separator that the split removed, since this part lies inside
                // quotes.
                item += separator;
            }
        }
        return result;
    }

    public static IList<string> FromString(string joinedArray, string separator, bool trim) => FromString(joinedArray, separator, null, trim);

    /// <summary>
    /// Iterate(5, 3, f) yields f(5), f(6), f(7), and a count of zero or less yields nothing.
    /// Because it is an iterator, func is checked only when enumeration starts.
    /// </summary>
    public static IEnumerable<T> Iterate<T>(int start, int count, Func<int, T> func)
    {
        ArgumentNullException.ThrowIfNull(func);

        while (count-- > 0)
            yield return func(start++);
    }

    private static readonly Random s_random = new Random();
    /// <summary>
    /// Enumerates source twice, once to count and once to reach the index. An empty source makes
    /// ElementAt(0) throw.
    /// </summary>
    public static T Random<T>(this IEnumerable<T> source)
    {
        ArgumentNullException.ThrowIfNull(source);

        int index = s_random.Next(0, source.Count());
        return source.ElementAt(index);
    }

    public static IEnumerable<T> ToEnumerable<T>(this T item)
    {
        yield return item;
    }

    /// <summary>
    /// Compares as sets, ignoring order and repeats, so {1, 1, 2} and {2, 1} count as equal. The
    /// same reference returns true without enumerating.
    /// </summary>
    public static bool SameElements<T>(this IEnumerable<T> source, IEnumerable<T> other, IEqualityComparer<T> comparer)
    {
        ArgumentNullException.ThrowIfNull(source);
        ArgumentNullException.ThrowIfNull(other);

        if (source == other)
            return true;

        HashSet<T> set = source.ToHashSet(comparer);
        return set.SetEquals(other);
    }

    /// <summary>
    /// Sorts by a random key per item, and the result is lazy, so each enumeration orders it anew.
    /// </summary>
    public static IEnumerable<T> Shuffle<T>(this IEnumerable<T> source)
    {
        Random rnd = new();
        return source.OrderBy((item) => rnd.Next());
    }

    /// <summary>
    /// A null sequence gives just begin + end, and null items become empty text.
    /// </summary>
    public static string ToString(this System.Collections.IEnumerable array, string begin, string separator, string end)
        => begin + string.Join(separator, array?.Cast<object?>() ?? Enumerable.Empty<object?>()) + end;

    public static string ToString(this System.Collections.IEnumerable array, string separator)
        => string.Join(separator, array?.Cast<object?>() ?? Enumerable.Empty<object?>());

    [Obsolete("use string.Join(separator, array)", false)]
    public static string ToString<T>(this IEnumerable<T> array, string separator)
        => string.Join(separator, array);

    /// <summary>
    /// Collapses ascending runs into ranges, e.g. {1, 2, 3, 5, 7, 8} with ", " gives "1-3, 5, 7-8".
    /// A run breaks wherever the next value is not previous + 1, so repeated or descending values
    /// each start a new entry. An empty sequence gives "".
    /// </summary>
    public static string ToShortString(this IEnumerable<int> array, string separator)
    {
        ArgumentNullException.ThrowIfNull(array);
        ArgumentNullException.ThrowIfNull(separator);

        var result = new System.Text.StringBuilder();
        var enumerator = array.GetEnumerator();
        if (enumerator.MoveNext())
        {
            var first = enumerator.Current;
            var previous = first;

            while (enumerator.MoveNext())
            {
                var item = enumerator.Current;
                if ((previous + 1) != item)
                {
                    result.Append(first);

                    if (first != previous)
                    {
                        result.Append('-');
                        result.Append(previous);
                    }

                    result.Append(separator);
                    first = item;
                    previous = item;
                }
                else
                {
                    previous = item;
                }
            }

            // The last run is still open after the loop, so it is written here without a trailing
            // separator.
            result.Append(first);

            if (first != previous)
            {
                result.Append('-');
                result.Append(previous);
            }
        }

        return result.ToString();
    }

    /// <summary>
    /// Uses the current culture's list separator plus a space, e.g. ", " in English cultures.
    /// </summary>
    public static string ToShortString(this IEnumerable<int> array)
        => ToShortString(array, System.Globalization.CultureInfo.CurrentCulture.TextInfo.ListSeparator + " ");

}
