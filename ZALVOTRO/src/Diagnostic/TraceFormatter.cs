using System.Diagnostics;
using System.Text.RegularExpressions;

namespace ZALVOTRO.Diagnostic;

/// <summary>
/// Fills the placeholders of a listener template: {Source}, {EventType}, {Id}, {Message} and
/// {Data}. Unknown placeholders stay as they are.
/// </summary>
public partial class TraceFormatter
{
    [GeneratedRegex(@"\{(\w+)\}")]
    private static partial Regex PlaceholderRegex();

    /// <summary>
    /// Data items are joined with ", "; null data gives an empty {Data}. The listener, event cache
    /// and activity id are accepted for the listener signature but fill no placeholder.
    /// </summary>
    public string Format(string template, TraceListener listener, TraceEventCache? eventCache, string source,
                         TraceEventType eventType, int id, string? message, Guid? relatedActivityId, object?[]? data)
    {
        ArgumentNullException.ThrowIfNull(template);

        return PlaceholderRegex().Replace(template, match => match.Groups[1].Value switch
        {
            "Source" => source,
            "EventType" => eventType.ToString(),
            "Id" => id.ToString(System.Globalization.CultureInfo.InvariantCulture),
            "Message" => message ?? string.Empty,
            "Data" => data is null ? string.Empty : string.Join(", ", data),
            _ => match.Value
        });
    }
}
