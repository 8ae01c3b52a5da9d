using System.Text.Json.Nodes;

namespace ZALVOTRO.Text.Json;

/// <summary>
/// Provides merging of JSON trees.
/// </summary>
public static class JsonNodeExtensions
{
    /// <summary>
    /// Merges source into node and returns the result. Objects are merged property by property and
    /// in depth; arrays are handled as <see cref="JsonMergeOptions.ArrayOptions"/> says (replaced
    /// when it is <see langword="null"/>); any other pairing takes the value from source. Nodes
    /// from source are cloned, so source stays unchanged and can still be attached elsewhere.
    /// </summary>
    /// <returns>node itself when it was merged in place, otherwise a clone of source.</returns>
    public static JsonNode Merge(this JsonNode node, JsonNode source, JsonMergeOptions? options = null)
    {
        ArgumentNullException.ThrowIfNull(node);
        ArgumentNullException.ThrowIfNull(source);

        if (node is JsonObject targetObject && source is JsonObject sourceObject)
        {
            foreach (var (name, value) in sourceObject)
            {
                var current = targetObject[name];

                if (current is null || value is null)
                {
                    targetObject[name] = value?.DeepClone();
                    continue;
                }

                var merged = current.Merge(value, options);
                // A node merged in place already sits under this object and must not be set again.
                if (!ReferenceEquals(merged, current))
                    targetObject[name] = merged;
            }
            return targetObject;
        }

        if (node is JsonArray targetArray && source is JsonArray sourceArray
            && options?.ArrayOptions is JsonMergeArrayOptions.Merge or JsonMergeArrayOptions.MergeNoDuplicates)
        {
            bool noDuplicates = options.ArrayOptions == JsonMergeArrayOptions.MergeNoDuplicates;
            foreach (var item in sourceArray)
            {
                if (noDuplicates && targetArray.Any(existing => JsonNode.DeepEquals(existing, item)))
                    continue;
                targetArray.Add(item?.DeepClone());
            }
            return targetArray;
        }

        return source.DeepClone();
    }
}
