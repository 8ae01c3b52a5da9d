using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.Logging;

namespace ZALVOTRO.Extensions.Logging;

/// <summary>
/// Extension methods for <see cref="ILoggingBuilder"/>.
/// </summary>
public static class LoggingBuilderExtensions
{
    /// <summary>
    /// The configuration key naming the log file; environment variables in it are expanded.
    /// </summary>
    public const string LogFilePathKey = "LogFilePath";

    /// <summary>
    /// Adds a file logger that writes to the file named by <see cref="LogFilePathKey"/> in the
    /// configuration, or without it to "&lt;program&gt;.log" in the temp folder.
    /// </summary>
    /// <param name="builder">The logging builder.</param>
    /// <returns>The same builder.</returns>
    public static ILoggingBuilder AddFileLogger(this ILoggingBuilder builder)
    {
        ArgumentNullException.ThrowIfNull(builder);

        builder.Services.AddSingleton<ILoggerProvider>(services =>
        {
            var path = services.GetService<IConfiguration>()?[LogFilePathKey];
            path = path is null
                ? Path.Combine(Path.GetTempPath(), AppDomain.CurrentDomain.FriendlyName + ".log")
                : Environment.ExpandEnvironmentVariables(path);
            return new FileLoggerProvider(path);
        });
        return builder;
    }
}
