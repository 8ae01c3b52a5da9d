using System.Diagnostics;
using System.Globalization;
using System.Linq;
using System.ComponentModel;
using System.IO;
using System.Reflection;
using System.Runtime.Versioning;
using System.Security.Claims;
using System.Security.Principal;
using Microsoft.Win32;
using ZALVOTRO.UntisTool.Contracts.Services;

namespace ZALVOTRO.UntisTool.Services.Update;

/// <summary>
/// Alle Windows-spezifischen Beruehrungspunkte des Update-Systems an einer Stelle.
/// </summary>
[SupportedOSPlatform("windows")]
public sealed class WindowsUpdateEnvironment(UpdateOptions options) : IUpdateEnvironment
{
    private readonly UpdateOptions _options = options;

    /// <summary>
    /// SID der eingebauten Administratorengruppe. Ist ein Mitglied dieser Gruppe
    /// im Token <i>nicht</i> erhoeht, steht sie dort als deny-only-SID.
    /// </summary>
    private const string AdministratorsSid = "S-1-5-32-544";

    /// <returns>
    /// Das FileVersion-Ressourcenfeld der gerade laufenden Datei, ersatzweise die
    /// Version der Entry-Assembly, sonst 0.0.
    ///
    /// <para>Prozesspfad statt <c>Assembly.GetEntryAssembly()</c>: fuer eine veroeffentlichte
    /// Single-File-Anwendung liefert der Entry-Assembly keine eigene Dateiversion.
    /// </para>
    /// </returns>
    public Version InstalledVersion =>
        Environment.ProcessPath is { } path
        && FileVersionInfo.GetVersionInfo(path).FileVersion is { } text
        && Version.TryParse(text, out Version? fileVersion)
            ? fileVersion
            : Assembly.GetEntryAssembly()?.GetName().Version ?? new Version(0, 0);

    /// <remarks>
    /// Wahr fuer einen erhoehten Administrator und fuer ein Mitglied der
    /// Administratorengruppe, dessen Token per UAC gefiltert ist.
    /// </remarks>
    public bool IsAdministrator
    {
        get
        {
            using WindowsIdentity identity = WindowsIdentity.GetCurrent();
            // A filtered UAC token carries the administrators SID only as deny-only, so IsInRole
            // returns false there; the claim check also covers that case.
            return new WindowsPrincipal(identity).IsInRole(WindowsBuiltInRole.Administrator)
                || identity.Claims.Any(claim =>
                    claim.Type == ClaimTypes.DenyOnlySid && claim.Value == AdministratorsSid
                );
        }
    }



    /// <remarks>
    /// Ein Terminalserver ist erkannt, wenn der Produkttyp nicht "WinNT" (Workstation)
    /// ist und die Sitzung nicht "Console" heisst.
    /// </remarks>
    public bool IsTerminalServer
    {
        get
        {
            bool isConsoleSession = string.Equals(
                Environment.GetEnvironmentVariable("SESSIONNAME"),
                "Console",
                StringComparison.OrdinalIgnoreCase
            );

            using RegistryKey? key = Registry.LocalMachine.OpenSubKey(
                @"SYSTEM\CurrentControlSet\Control\ProductOptions"
            );
            // A missing key or a non-string ProductType yields false, so the check leans towards
            // "not a terminal server".
            return key?.GetValue("ProductType") is string productType
                && !string.Equals(productType, "WinNT", StringComparison.OrdinalIgnoreCase)
                && !isConsoleSession;
        }
    }

    /// <remarks>
    /// Ohne RegistryView.Registry64 liest OpenSubKey unter einem 32-Bit-Prozess aus
    /// dem WOW6432Node des HKLM-Zweiges, die Richtlinie steht aber im 64-Bit-Zweig.
    /// Der Wert wird als DWORD oder als String ("1" oder "true") gelesen.
    /// </remarks>
    public bool IsUpdateDisabledByPolicy
    {
        get
        {
            using RegistryKey hive = RegistryKey.OpenBaseKey(
                RegistryHive.LocalMachine,
                RegistryView.Registry64
            );
            using RegistryKey? key = hive.OpenSubKey(_options.RegistryKeyPath);
            // Any other value type, for example QWORD or binary, or a missing key reads as not
            // disabled.
            return key?.GetValue("DisableAutoUpdate") switch
            {
                int dword => dword != 0,
                string text => text.Trim() == "1" || (bool.TryParse(text, out bool flag) && flag),
                _ => false,
            };
        }
    }

    /// <returns>
    /// false bei Abbruch im UAC-Dialog (<see cref="Win32Exception"/> mit
    /// <c>NativeErrorCode == ErrorCancelled</c>), sonst true. Andere Fehler werden
    /// weitergereicht.
    /// </returns>
    /// <remarks>
    ///
    /// <para><c>/passive</c> zeigt einen reinen Fortschrittsbalken ohne Abbrechen,
    /// das Update ist gewollt sichtbar.</para>
    ///
    /// <para><c>/l*v</c> schreibt ein ausfuehrliches Protokoll neben das msi.</para>
    ///
    /// <para>Ist <see cref="UpdateOptions.RestartAfterUpdate"/> gesetzt, startet danach ein
    /// unabhängiger PowerShell-Prozess, der auf das Ende von genau diesem Install-Prozess
    /// wartet und dann die Anwendung neu startet.</para>
    ///
    /// </remarks>
    public bool StartInstaller(string msiPath)
    {
        ArgumentNullException.ThrowIfNull(msiPath);

        // The log lands next to the msi, for example C:\Temp\x.msi gives C:\Temp\x.log, so the
        // download directory must be writable.
        string logPath = Path.ChangeExtension(msiPath, ".log");
        // The runas verb needs UseShellExecute; this is what raises the UAC prompt.
        ProcessStartInfo info = new("msiexec.exe")
        {
            Arguments = $"/i \"{msiPath}\" /passive /norestart /l*v \"{logPath}\"",
            UseShellExecute = true,
            Verb = "runas",
        };

        try
        {
            using Process? process = Process.Start(info);

            // Neustart-Watcher starten, wenn gewuenscht (Neustart ist optional)
            if (_options.RestartAfterUpdate && process is not null && Environment.ProcessPath is { } exePath)
            {
                // The watcher gets the installer's process id, so it waits for this msiexec only
                // and not for others running on the machine.
                StartRestartWatcher(process.Id, exePath);
            }
            // true means the start was requested, not that the install succeeded.
            return true;
        }
        // ErrorCancelled: UAC-Dialog abgebrochen
        catch (Win32Exception ex) when (ex.NativeErrorCode == ErrorCancelled)
        {
            // Only cancellation is mapped to false; other Win32 errors propagate to the caller.
            return false;
        }
    }

    /// <summary>
    /// Win32 ERROR_CANCELLED, reported when the user declines the UAC prompt.
    /// </summary>
    private const int ErrorCancelled = 1223;

    /// <remarks>
    /// Wartet auf das Ende des MSI-Installationsprozesses (<paramref name="installerProcessId"/>),
    /// hoechstens 30 Minuten, danach wird die Anwendung neu gestartet.
    /// </remarks>
    private static void StartRestartWatcher(int installerProcessId, string exePath)
    {
        // Invariant culture keeps the process id free of group separators. Single quotes in the
        // path are doubled because a PowerShell single-quoted string escapes them that way.
        string script = string.Create(
            CultureInfo.InvariantCulture,
            $"$ende = (Get-Date).AddMinutes(30)\r\n"
            + $"while ((Get-Process -Id {installerProcessId} -ErrorAction SilentlyContinue) "
            + $"-and ((Get-Date) -lt $ende)) {{ Start-Sleep -Seconds 1 }}\r\n"
            + $"Start-Sleep -Seconds 2\r\n"
            + $"Start-Process -FilePath '{exePath.Replace("'", "''", StringComparison.Ordinal)}'"
        );

        // -EncodedCommand = UTF-16LE, damit Pfade mit Leerzeichen oder Sonderzeichen
        // nicht an der Kommandozeilen-Zeichenkodierung scheitern
        ProcessStartInfo info = new("powershell.exe")
        {
            Arguments =
                "-NoProfile -NonInteractive -WindowStyle Hidden -EncodedCommand "
                + Convert.ToBase64String(System.Text.Encoding.Unicode.GetBytes(script)),
            UseShellExecute = false,
            CreateNoWindow = true,
        };
        // Failing to start the watcher must not turn a started install into a failure.
        try
        {
            // Disposing only releases the handle; the PowerShell process keeps running on its own.
            using (Process.Start(info))
            {
            }
        }
        catch (Exception)
        {
            // Neustart ist gewollt optional
        }
    }
    

    public void OpenUrl(Uri url)
    {
        ArgumentNullException.ThrowIfNull(url);
        // Shell execution hands the address to the default browser; AbsoluteUri gives the escaped
        // form.
        ProcessStartInfo info = new(url.AbsoluteUri) { UseShellExecute = true };
        using Process? _ = Process.Start(info);
    }
}
