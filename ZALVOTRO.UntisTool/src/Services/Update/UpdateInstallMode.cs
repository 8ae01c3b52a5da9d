namespace ZALVOTRO.UntisTool.Services.Update;

// ── Installationsmodus ─────────────

/// <summary>
/// Beschreibt, auf welchem Weg ein Installer ausgeführt werden kann.
/// </summary>
public enum UpdateInstallMode
{
    /// <summary>Direktes Starten reicht aus.</summary>
    Direct,
    /// <summary>Administrator-Anmeldedaten werden benötigt.</summary>
    AdminCredentialsRequired,
    /// <summary>Terminalserver-Sitzung.</summary>
    TerminalServer,
    /// <summary>Installation per Richtlinie gesperrt.</summary>
    DisabledByPolicy,
}
