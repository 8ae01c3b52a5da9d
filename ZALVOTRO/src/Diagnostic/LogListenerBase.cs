/*
 * Routes every TraceListener entry point to the single TraceEvent overload that takes a message
 * string, which a derived listener overrides. Data objects are turned into text, format strings
 * are expanded, and plain Write and WriteLine calls become Verbose events. Each entry point here
 * first asks Filter, when one is set, whether to trace.
 */
using System.Diagnostics;
using System.Diagnostics.CodeAnalysis;
using System.Text;

namespace ZALVOTRO.Diagnostic;


public abstract class LogListenerBase : TraceListener
{
    /// <summary>
    /// The file name of the program path in the first command-line argument, e.g. "/opt/bin/tool"
    /// gives "tool". It is computed on first use and then kept in the field.
    /// </summary>
    [MaybeNull]
    private static string AppName { get => field ??= Path.GetFileName(Environment.GetCommandLineArgs()[0]); }

    /// <summary>
    /// Write and WriteLine both land here, so both produce the same single Verbose event with id 0
    /// and the program name as source.
    /// </summary>
    private void TraceWriteAsEvent(string? message)
    {
        var eventCache = new TraceEventCache();
        if (Filter is null || Filter.ShouldTrace(eventCache, AppName,
                    TraceEventType.Verbose, 0, message, null, null, null))
            TraceEvent(eventCache, AppName, TraceEventType.Verbose, 0, message);
    }

    /// <summary>
    /// This class never reads it; LogListener passes it to its formatter with each event.
    /// </summary>
    public string Template { get; set; }
        = "{Source} {EventType}: {Id} : {Message}{Data}";

    /// <summary>
    /// A null data object is traced as an empty message rather than skipped.
    /// </summary>
    public override void TraceData(TraceEventCache? eventCache, string source,
                                   TraceEventType eventType, int id, object? data)
    {
        if (Filter is null || Filter.ShouldTrace(eventCache, source, eventType, id, null, null, data, null))
        {
            string? s = string.Empty;
            if (data is not null)
                s = data.ToString();
            TraceEvent(eventCache, source, eventType, id, s);
        }
    }

    /// <summary>
    /// Items are joined with ", ", and a null item leaves an empty slot, e.g. {1, null, "x"} gives
    /// "1, , x".
    /// </summary>
    public sealed override void TraceData(TraceEventCache? eventCache, string source,
                                          TraceEventType eventType, int id, params object?[]? data)
    {
        if (Filter is not null && !Filter.ShouldTrace(eventCache, source, eventType, id, null, null, null, data))
            return;

        StringBuilder stringBuilder = new StringBuilder();

        if (data is not null)
        {
            for (int i = 0; i < data.Length; i++)
            {
                if (i != 0)
                {
                    stringBuilder.Append(", ");
                }

                if (data[i] is not null)
                {
                    stringBuilder.Append(data[i]!.ToString());
                }
            }
        }

        TraceEvent(eventCache, source, eventType, id, stringBuilder.ToString());
    }

    public sealed override void TraceEvent(TraceEventCache? eventCache, string source,
                                    TraceEventType eventType, int id, string? format, params object?[]? args)
    {
        // Without args the format string is passed on untouched, so its braces stay literal. With
        // args it is expanded using the invariant culture.
        if (Filter is null || Filter.ShouldTrace(eventCache, source, eventType, id, format, args, null, null))
        {
            if (args is not null)
            {
                if (format is null)
                    TraceEvent(eventCache, source, eventType, id);
                else
                    TraceEvent(eventCache, source, eventType, id,
                             string.Format(System.Globalization.CultureInfo.InvariantCulture, format, args));
            }
            else
                TraceEvent(eventCache, source, eventType, id, format);
        }
    }

    public sealed override void Write(String? message)
    {
        TraceWriteAsEvent(message);
    }

    public sealed override void WriteLine(String? message)
    {
        TraceWriteAsEvent(message);
    }
}
