using System.Diagnostics;

using Microsoft.Extensions.Logging;

namespace ZALVOTRO.Extensions.Logging;

/// <summary>
/// LoggerTraceListenerクラス
/// TraceをLoggingにリダイレクトする
/// </summary>
public class LoggerTraceListener: TraceListener
{
    private ILogger _logger;

    /// <summary>
    /// Initializes a new instance of the <see cref="LoggerTraceListener"/> class.
    /// </summary>
    /// <param name="logger">The logger.</param>
    public LoggerTraceListener(ILogger logger)
    {
        _logger = logger;
    }

    /// <summary>
    /// Writes the specified message.
    /// </summary>
    /// <param name="message">The message.</param>
    public override void Write(string? message)
    {
        // The message goes in as a structured argument named M, not as the template, so braces in
        // traced text are never parsed as placeholders; a null message is logged through that
        // argument as well.
        _logger.LogTrace("{M}", message);
    }

    /// <summary>
    /// Writes the line.
    /// </summary>
    /// <param name="message">The message.</param>
    public override void WriteLine(string? message)
    {
        // No line break is appended, since each trace-level entry already stands as its own
        // record.
        _logger.LogTrace("{M}", message);
    }
}
