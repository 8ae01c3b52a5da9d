using System.Diagnostics;

using Microsoft.Extensions.Logging;

using ZALVOTRO.Diagnostic;

namespace ZALVOTRO.Extensions.Logging;

/// <summary>
/// Writes log entries through a <see cref="LogListener"/> into one file, which other processes
/// can read while the program runs.
/// </summary>
public sealed class FileLoggerProvider : ILoggerProvider
{
    private readonly LogListener _listener;

    /// <summary>
    /// Initializes a new instance of the <see cref="FileLoggerProvider"/> class.
    /// </summary>
    /// <param name="path">The log file; it is appended to, and its folder is created if missing.</param>
    public FileLoggerProvider(string path)
    {
        ArgumentNullException.ThrowIfNull(path);

        Path = path;
        var directory = System.IO.Path.GetDirectoryName(path);
        if (!string.IsNullOrEmpty(directory))
            Directory.CreateDirectory(directory);
        _listener = new LogListener(path);
    }

    /// <summary>
    /// Gets the path of the log file.
    /// </summary>
    public string Path { get; }

    /// <inheritdoc/>
    public ILogger CreateLogger(string categoryName) => new FileLogger(categoryName, this);

    /// <inheritdoc/>
    public void Dispose() => _listener.Dispose();

    /// <summary>
    /// One entry per call; the lock keeps entries of parallel threads whole, the flush makes them
    /// readable at once.
    /// </summary>
    private void Write(string categoryName, LogLevel logLevel, EventId eventId, string message)
    {
        lock (_listener)
        {
            _listener.TraceEvent(new TraceEventCache(), categoryName, ToEventType(logLevel), eventId.Id, message);
            _listener.Flush();
        }
    }

    private static TraceEventType ToEventType(LogLevel logLevel) => logLevel switch
    {
        LogLevel.Critical => TraceEventType.Critical,
        LogLevel.Error => TraceEventType.Error,
        LogLevel.Warning => TraceEventType.Warning,
        LogLevel.Information => TraceEventType.Information,
        _ => TraceEventType.Verbose,
    };

    private sealed class FileLogger(string categoryName, FileLoggerProvider provider) : ILogger
    {
        public IDisposable? BeginScope<TState>(TState state) where TState : notnull => null;

        public bool IsEnabled(LogLevel logLevel) => logLevel != LogLevel.None;

        public void Log<TState>(LogLevel logLevel, EventId eventId, TState state, Exception? exception, Func<TState, Exception?, string> formatter)
        {
            if (!IsEnabled(logLevel))
                return;

            ArgumentNullException.ThrowIfNull(formatter);
            var message = formatter(state, exception);
            if (exception is not null)
                message += Environment.NewLine + exception;

            provider.Write(categoryName, logLevel, eventId, message);
        }
    }
}
