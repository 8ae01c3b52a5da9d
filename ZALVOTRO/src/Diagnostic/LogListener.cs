/*
 * Appends each trace event as one formatted line to a log file, and the base class funnels Write,
 * WriteLine, TraceData and formatted events into the TraceEvent override here.
 */
using System.Diagnostics;

namespace ZALVOTRO.Diagnostic;

public class LogListener : LogListenerBase
{
    private TextWriter? _currentWriter;
    private readonly Object _fileLock = new Object();
    private readonly TraceFormatter _traceFormatter = new TraceFormatter();

    protected override void Dispose(bool disposing)
    {
        if (disposing)
        {
            _currentWriter?.Dispose();
            _currentWriter = null;
        }
        base.Dispose(disposing);
    }

    public LogListener(string path)
    {
        ArgumentNullException.ThrowIfNull(path);

        // Append mode creates the file if it is missing and writes at its end, while
        // FileShare.Read lets others read the log while it is open.
        var logfileStream = File.Open(path, FileMode.Append, FileAccess.Write, FileShare.Read);
        _currentWriter = new StreamWriter(logfileStream);
    }


    public override void TraceEvent(TraceEventCache? eventCache, string source,
                                    TraceEventType eventType, int id, string? message)
    {
        // After Dispose the writer is null, so tracing at that point throws.
        if (_currentWriter is null)
            throw new InvalidOperationException();
        var needLog = _traceFormatter.Format(Template, this, eventCache, source,
                               eventType, id, message, null, null);
        // StreamWriter buffers its output, so lines reach the file on Flush or Dispose.
        _currentWriter.WriteLine(needLog);
    }

    public override void Flush()
    {
        lock (_fileLock)
            _currentWriter?.Flush();
    }
}
