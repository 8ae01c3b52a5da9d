/*
 * Runs the external Untis executable twice for one data file: first to write master.txt into the
 * export directory, then to write master.xml beside it. Export and ExportAsync build the same
 * command line: the quoted data file path, then each extra parameter as /Key="Value", then the
 * switch that names the target file. Only the first run is verified: EnsureExportFile checks that
 * master.txt exists and otherwise throws UntisExportException with the exit code. The asynchronous
 * variant waits for each process with WaitForExitAsync, which takes the cancellation token.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Threading;
using System.Threading.Tasks;

namespace ZALVOTRO.School.Untis;

/// <summary>
/// Steuert den externen Aufruf des Untis-Programms zum Export von Stammdaten-/Unterrichtsdaten.
/// </summary>
public class UntisProgram
{
    /// <summary>
    /// Der Standard-Dateiname für den ersten Export auf das Dateisystem.
    /// </summary>
    public const string MasterFileName = "master.txt";

    /// <summary>
    /// Initialisiert eine neue Instanz der <see cref="UntisProgram"/>-Klasse mit einem bekannten Pfad zur Untis-Anwendung.
    /// </summary>
    public UntisProgram(string programPath)
    {
        // Only null is rejected; the path is not checked for existence here and is first used when
        // a run starts the process.
        ProgramPath = programPath ?? throw new ArgumentNullException(nameof(programPath));
    }

    /// <summary>
    /// Absolute Dateisystempfad zum Laden der Anwendungsprogrammdatei Untis.
    /// </summary>
    public string ProgramPath { get; }

    /// <summary>
    /// Startet den externen Export von Untis, der Dateien im ZALVOTRO-Format und im XML-Format erzeugt.
    /// </summary>
    public void Export(
        string exportDirectory,
        string untisFilePath,
        IEnumerable<(string Key, string Value)>? untisParameters = null,
        CancellationToken cancellationToken = default)
    {
        // Both paths must be non-blank, but the data file itself is not checked for existence
        // before Untis is launched.
        ArgumentException.ThrowIfNullOrWhiteSpace(exportDirectory);
        ArgumentException.ThrowIfNullOrWhiteSpace(untisFilePath);

        if (!Directory.Exists(exportDirectory))
        {
            throw new DirectoryNotFoundException(nameof(exportDirectory));
        }

        // Quoting keeps a data file path that contains spaces together as a single argument for
        // Untis.
        string baseArgs = $"\"{untisFilePath}\"";

        // Setze zusätzliche Parameter (keine leeren Strings)
        if (untisParameters != null)
        {
            // Each pair becomes /Key="Value", joined by single spaces; for example ("mode","1")
            // and ("lang","de") give /mode="1" /lang="de".
            string paramsStr = string.Join(" ", System.Linq.Enumerable.Select(untisParameters, p =>
                $"/{p.Key}=\"{p.Value}\""));

            // An empty sequence joins to an empty string, and this check keeps a trailing space
            // off the base arguments.
            if (!string.IsNullOrEmpty(paramsStr))
            {
                baseArgs += " " + paramsStr;
            }
        }

        // Both targets come from the fixed file name: for an export directory X, zalvotroPath is
        // X\master.txt and xmlPath is X\master.xml.
        string zalvotroPath = Path.Combine(exportDirectory, MasterFileName);
        string xmlPath = Path.ChangeExtension(zalvotroPath, "xml");

        // 1. Export im Untis-Datenformat ZALVOTRO (master.txt)
        string arguments = $"{baseArgs} /zalvotro=\"{zalvotroPath}\"";
        // The process has exited before EnsureExportFile runs, so the check sees the final state
        // of the export directory; it tests only whether master.txt exists.
        int exitCode = RunProcess(arguments, cancellationToken);
        EnsureExportFile(zalvotroPath, exitCode);

        // 2. Export im XML-Format
        // Der Exitcode wird bewusst NICHT geprueft.
        arguments = $"{baseArgs} /xml=\"{xmlPath}\"";
        // This run is reached only if the master export passed its check; when EnsureExportFile
        // throws, no XML export is attempted.
        RunProcess(arguments, cancellationToken);
    }

    /// <summary>
    /// Startet den externen Export (asynchron, nicht-blockierend) von Untis,
    /// der Dateien im ZALVOTRO-Format und im XML-Format erzeugt.
    /// </summary>
    public async Task ExportAsync(
        string exportDirectory,
        string untisFilePath,
        IEnumerable<(string Key, string Value)>? untisParameters = null,
        CancellationToken cancellationToken = default)
    {
        ArgumentException.ThrowIfNullOrWhiteSpace(exportDirectory);
        ArgumentException.ThrowIfNullOrWhiteSpace(untisFilePath);

        if (!Directory.Exists(exportDirectory))
        {
            throw new DirectoryNotFoundException(nameof(exportDirectory));
        }

        string baseArgs = $"\"{untisFilePath}\"";

        if (untisParameters != null)
        {
            string paramsStr = string.Join(" ", System.Linq.Enumerable.Select(untisParameters, p =>
                $"/{p.Key}=\"{p.Value}\""));

            if (!string.IsNullOrEmpty(paramsStr))
            {
                baseArgs += " " + paramsStr;
            }
        }

        string zalvotroPath = Path.Combine(exportDirectory, MasterFileName);
        string xmlPath = Path.ChangeExtension(zalvotroPath, "xml");

        string arguments = $"{baseArgs} /zalvotro=\"{zalvotroPath}\"";
        // Cancelling the token ends only the wait, with an OperationCanceledException; this code
        // does not stop the Untis process itself.
        int exitCode = await RunProcessAsync(arguments, cancellationToken).ConfigureAwait(false);
        EnsureExportFile(zalvotroPath, exitCode);

        // Der Exitcode wird bewusst NICHT geprueft (siehe synchrone Variante).
        arguments = $"{baseArgs} /xml=\"{xmlPath}\"";
        await RunProcessAsync(arguments, cancellationToken).ConfigureAwait(false);
    }

    /// <summary>
    /// Starts Untis without a shell or window, blocks until it exits and returns its exit code;
    /// with UseShellExecute false, ProgramPath must name an executable file.
    /// </summary>
    private int RunProcess(string arguments, CancellationToken cancellationToken)
    {
        ProcessStartInfo startInfo = new ProcessStartInfo
        {
            FileName = ProgramPath,
            Arguments = arguments,
            UseShellExecute = false,
            CreateNoWindow = true
        };

        using Process process = new Process { StartInfo = startInfo };

        // Process.Start returns false when no new process was started; that case becomes an
        // InvalidOperationException naming ProgramPath.
        if (!process.Start())
        {
            throw new InvalidOperationException($"Konnte Untis nicht starten: {ProgramPath}");
        }

        process.WaitForExit();
        return process.ExitCode;
    }

    private async Task<int> RunProcessAsync(string arguments, CancellationToken cancellationToken)
    {
        ProcessStartInfo startInfo = new ProcessStartInfo
        {
            FileName = ProgramPath,
            Arguments = arguments,
            UseShellExecute = false,
            CreateNoWindow = true
        };

        using Process process = new Process { StartInfo = startInfo };

        if (!process.Start())
        {
            throw new InvalidOperationException($"Konnte Untis nicht starten: {ProgramPath}");
        }

        await process.WaitForExitAsync(cancellationToken).ConfigureAwait(false);
        return process.ExitCode;
    }

    /// <summary>
    /// Success is judged only by the file existing; the exit code serves only as information in the
    /// exception message, next to likely causes and the export directory.
    /// </summary>
    private static void EnsureExportFile(string exportFile, int exitCode)
    {
        if (File.Exists(exportFile))
        {
            return;
        }

        throw new UntisExportException(
            $"Untis hat die Exportdatei \"{Path.GetFileName(exportFile)}\" nicht erzeugt (ExitCode {exitCode}).\n\n" +
            "Mögliche Ursachen:\n" +
            "• Die Untis-Datei ist bereits in Untis geöffnet\n" +
            "• Untis hat einen Dialog angezeigt (z.B. Lizenz, Konvertierung, Anmeldung), der abgebrochen wurde\n" +
            "• Die Untis-Lizenz enthält die ZALVOTRO-Schnittstelle nicht\n" +
            "• Keine Schreibrechte im Exportverzeichnis\n\n" +
            $"Exportverzeichnis: \"{Path.GetDirectoryName(exportFile)}\"",
            exportFile,
            exitCode);
    }
}
