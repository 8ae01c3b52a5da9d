/*
 * Turns command-line arguments into a JSON object for the settings merge. Load takes each argument
 * in turn and splits it at the first '='. It strips leading dashes or a slash from the key, keeps
 * only keys that start with the prefix (compared case-insensitively) and removes that prefix. The
 * value becomes a bool, int, double or string and is nested under the colon-separated path, and
 * arguments without the prefix are skipped. The provider never saves.
 */
using System.Globalization;
using System.Text.Json.Nodes;

namespace ZALVOTRO.Extensions.Settings;

/// <summary>
/// With the default prefix, "--Setting:Db:Port=5432" becomes {"Db":{"Port":5432}}; a null prefix
/// accepts every key as it stands.
/// </summary>
internal class CommandLineProvider(string[] args, string prefix = "Setting:") : ISettingProvider
{
    private readonly string[] _args = args;
    private readonly string _prefix = prefix;

    public bool IsReadOnly => true;

    public JsonNode? Load()
    {
        // No arguments yields null, so Settings.Load skips this source; otherwise an object is
        // returned even when no argument matched.
        if (_args == null || _args.Length == 0)
            return null;

        var root = new JsonObject();

        foreach (var arg in _args)
        {
            if (string.IsNullOrWhiteSpace(arg))
                continue;

            // Split key and value
            var equalsIndex = arg.IndexOf('=', StringComparison.Ordinal);
            string key;
            string value;

            if (equalsIndex > -1)
            {
                key = arg.Substring(0, equalsIndex).Trim();
                // Only the key is trimmed; the value keeps its spaces and may itself contain '='.
                value = arg.Substring(equalsIndex + 1);
            }
            else
            {
                key = arg.Trim();
                value = "true"; // default to true when no value specified
            }

            // Remove leading dashes or slash
            var sanitizedKey = RemovePrefix(key);
            if (string.IsNullOrEmpty(sanitizedKey))
                continue;

            // Apply optional required prefix
            if (_prefix != null)
            {
                if (!sanitizedKey.StartsWith(_prefix, StringComparison.OrdinalIgnoreCase))
                    continue;

                sanitizedKey = sanitizedKey.Substring(_prefix.Length);
            }

            var jsonValue = ParseValue(value);

            var segments = sanitizedKey.Split(':');
            // A later argument with the same path overwrites an earlier one.
            InsertIntoJson(root, segments, jsonValue);
        }

        return root;
    }

    private static string RemovePrefix(string key)
    {
        if (key.StartsWith("--", StringComparison.Ordinal))
            return key.Substring(2);

        if (key.StartsWith("-", StringComparison.Ordinal) || key.StartsWith("/", StringComparison.Ordinal))
            return key.Substring(1);

        return key;
    }

    /// <summary>
    /// Order matters: "true" becomes a bool, "1" an int, "3000000000" overflows int and becomes a
    /// double, and anything left unparsed stays a string.
    /// </summary>
    private static JsonValue ParseValue(string value)
    {
        if (bool.TryParse(value, out var boolValue))
            return JsonValue.Create(boolValue)!;

        if (int.TryParse(value, out var intValue))
            return JsonValue.Create(intValue)!;

        if (double.TryParse(value, NumberStyles.Float, CultureInfo.CurrentCulture, out var doubleValue))
            return JsonValue.Create(doubleValue)!;

        // Fallback to string
        return JsonValue.Create(value)!;
    }

    private static void InsertIntoJson(JsonObject root, string[] segments, JsonNode value)
    {
        var current = root;

        for (var i = 0; i < segments.Length; i++)
        {
            var segment = segments[i];
            var isLast = i == segments.Length - 1;

            if (isLast)
            {
                current[segment] = value;
            }
            else
            {
                // A missing segment, or one already holding a non-object value, is replaced by a
                // new object, so "a=1" followed by "a:b=2" leaves {"a":{"b":2}}.
                if (!current.TryGetPropertyValue(segment, out var existing) || existing is not JsonObject existingObj)
                {
                    existingObj = new JsonObject();
                    current[segment] = existingObj;
                }

                current = existingObj;
            }
        }
    }

    public void Save(JsonNode node)
    {
        throw new NotSupportedException("CommandLineProvider is read-only.");
    }
}
