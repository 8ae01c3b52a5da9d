/*
 * Fills an element list from one text cell that holds several keys, such as "A~B~C", and resolves
 * each key through a plan collection that creates missing elements. Both overloads cut the span at
 * any of the given separators and trim each piece. They skip empty pieces and elements the target
 * list already holds, and append the rest in order. The int overload also skips pieces that do not
 * parse as invariant integers, as well as the key 0, which FindOrCreateOrDefault rejects.
 */
using ZALVOTRO.Collections;
using ZALVOTRO.Core;
using System.Runtime.CompilerServices;
using System.Globalization;

namespace ZALVOTRO.School.Untis.Abstraction;

public static class CustomPlanElementCollectionExtenstions
{
#pragma warning disable IDE0060
    public static void ParseSeperated<TItem>(this ICollection<TItem> collection, ReadOnlySpan<char> value, CustomPlanElementCollection<string, TItem> dictionary, ReadOnlySpan<char> separators)
       where TItem : CustomPlanElement, IKeyed<string>
    {
        ArgumentNullException.ThrowIfNull(collection, nameof(collection));
        ArgumentNullException.ThrowIfNull(dictionary, nameof(dictionary));

        while (!value.IsEmpty)
        {
            var separatorIndex = value.IndexOfAny(separators);
            var key = separatorIndex < 0 ? value : value[..separatorIndex];

            // Without a separator the rest becomes empty and the loop ends; a trailing separator
            // ends it the same way, so "A~" yields only A.
            value = separatorIndex >= 0
                ? value[(separatorIndex + 1)..]
                : default;

            key = key.Trim();
            if (!key.IsEmpty)
            {
                var name = key.ToString();
                var item = dictionary.FindOrCreateOrDefault(name);
                // Contains keeps duplicates out, so "A~A" adds A once.
                if (item is not null && !collection.Contains(item))
                    collection.Add(item);
            }
        }
    }

    public static void ParseTildeSeperated<TItem>(this ICollection<TItem> collection, ReadOnlySpan<char> value, CustomPlanElementCollection<string, TItem> dictionary)
        where TItem : CustomPlanElement, IKeyed<string>
        => collection.ParseSeperated(value, dictionary, "~".AsSpan());

    public static void ParseSeperated<TItem>(this ICollection<TItem> collection, ReadOnlySpan<char> value, CustomPlanElementCollection<int, TItem> dictionary, ReadOnlySpan<char> separators)
        where TItem : CustomPlanElement, IKeyed<int>
    {
        ArgumentNullException.ThrowIfNull(collection, nameof(collection));
        ArgumentNullException.ThrowIfNull(dictionary, nameof(dictionary));

        while (!value.IsEmpty)
        {
            var separatorIndex = value.IndexOfAny(separators);
            var key = separatorIndex < 0 ? value : value[..separatorIndex];

            value = separatorIndex >= 0
                ? value[(separatorIndex + 1)..]
                : default;

            key = key.Trim();
            // Pieces such as "x" or "1.5" are dropped without failing the line.
            if (!key.IsEmpty && int.TryParse(key, CultureInfo.InvariantCulture, out var number))
            {
                var item = dictionary.FindOrCreateOrDefault(number);
                if (item is not null && !collection.Contains(item))
                    collection.Add(item);
            }
        }
    }
#pragma warning restore IDE0060

    public static void ParseTildeSeperated<TItem>(this ICollection<TItem> collection, ReadOnlySpan<char> value, CustomPlanElementCollection<int, TItem> dictionary)
        where TItem : CustomPlanElement, IKeyed<int>
        => collection.ParseSeperated(value, dictionary, "~".AsSpan());
}
