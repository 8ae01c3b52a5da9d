/*
 * Checks the file logger that AddFileLogger adds, in a container set up like the app's. The
 * LogFilePath setting may hold environment variables, and missing folders are created. Entries can
 * be read while the logger still holds the file, and a second run appends. Without a path, the
 * file goes to the temp folder. CreateServices clears all other providers and sets the minimum
 * level to Trace, so every entry reaches the file.
 */
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.Logging;
using ZALVOTRO.Extensions.Logging;

namespace ZALVOTRO.Tests.Extensions;

public class FileLoggerTests
{
    /// <summary>
    /// logFilePath may be null; that case is covered by WithoutLogFilePath_WritesToTheTempFolder.
    /// </summary>
    private static ServiceProvider CreateServices(string? logFilePath)
    {
        var configuration = new ConfigurationBuilder()
            .AddInMemoryCollection(new Dictionary<string, string?> { ["LogFilePath"] = logFilePath })
            .Build();

        // Wie ZALVOTRO.UntisTool App: die Konfiguration liegt im Container, der Dateilogger ist der einzige Ausgang.
        return new ServiceCollection()
            .AddSingleton<IConfiguration>(configuration)
            .AddLogging(builder => builder.ClearProviders().SetMinimumLevel(LogLevel.Trace).AddFileLogger())
            .BuildServiceProvider();
    }

    [Fact]
    public void WritesToLogFilePath_ReadableWhileRunning()
    {
        // A new folder for each run keeps this file apart from earlier runs; the folder is deleted
        // at the end.
        var folder = Path.Combine(Path.GetTempPath(), "zalvotro-tests", Guid.NewGuid().ToString("N"));
        // The configured path refers to this variable, so the file only appears at the expected
        // path if the logger expands it.
        Environment.SetEnvironmentVariable("ZALVOTRO_TEST_LOGDIR", folder);
        var path = Path.Combine(folder, "sub", "untis-tool.log");

        using (var services = CreateServices("%ZALVOTRO_TEST_LOGDIR%/sub/untis-tool.log"))
        {
            var logger = services.GetRequiredService<ILogger<FileLoggerTests>>();
            logger.LogInformation("Programm gestartet {Version}", "365");
            logger.LogError(new InvalidOperationException("kaputt"), "Fehler beim Laden");

            // The data browser opens the file while the program still writes to it.
            using var reader = new StreamReader(new FileStream(path, FileMode.Open, FileAccess.Read, FileShare.ReadWrite));
            // The entries are read before the container is disposed, so they must already be in
            // the file without a flush at shutdown.
            var text = reader.ReadToEnd();

            Assert.Contains("Programm gestartet 365", text);
            // The category written is the full name of the type argument of ILogger<T>.
            Assert.Contains(typeof(FileLoggerTests).FullName!, text);
            Assert.Contains("Fehler beim Laden", text);
            // The exception's message is written along with the log message.
            Assert.Contains("kaputt", text);
        }

        // A second run appends.
        using (var services = CreateServices(path))
            services.GetRequiredService<ILogger<FileLoggerTests>>().LogWarning("zweiter Start");

        // After the second container is disposed, the entries of both runs are in the file, so it
        // was appended to, not overwritten.
        var all = File.ReadAllText(path);
        Assert.Contains("Programm gestartet 365", all);
        Assert.Contains("zweiter Start", all);
        Directory.Delete(folder, recursive: true);
    }

    [Fact]
    public void WithoutLogFilePath_WritesToTheTempFolder()
    {
        using var services = CreateServices(null);

        // Single shows that ClearProviders left the file provider as the only one.
        var provider = Assert.IsType<FileLoggerProvider>(services.GetRequiredService<IEnumerable<ILoggerProvider>>().Single());
        // GetTempPath ends with a separator and GetDirectoryName does not, so the separator is
        // trimmed before comparing.
        Assert.Equal(Path.GetTempPath().TrimEnd(Path.DirectorySeparatorChar), Path.GetDirectoryName(provider.Path));

        // The shared temp file may hold entries from other runs, so a new GUID marks this entry.
        var marker = Guid.NewGuid().ToString();
        services.GetRequiredService<ILogger<FileLoggerTests>>().LogInformation("{Marker}", marker);
        using var reader = new StreamReader(new FileStream(provider.Path, FileMode.Open, FileAccess.Read, FileShare.ReadWrite));
        Assert.Contains(marker, reader.ReadToEnd());
    }
}
