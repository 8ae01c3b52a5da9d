namespace ZALVOTRO.UntisTool.Services.Update;

/// <summary>
/// Einstellungen des Update-Systems.
///
/// <para><see cref="RegistryKeyPath"/> ist der Pfad unter HKLM, unter dem die Richtlinie
/// DisableAutoUpdate gelesen wird.</para></summary>
public sealed class UpdateOptions
{
    /// <summary>
    /// Address of the update description that UpdateInfo.Parse reads.
    /// </summary>
    public required Uri UpdateUrl { get; init; }

    public string DownloadDirectory { get; init; } =
        Path.Combine(Path.GetTempPath(), "ZALVOTRO", "Update");

    /// <summary>
    /// Read under the 64-bit HKLM view; see IsUpdateDisabledByPolicy.
    /// </summary>
    public required string RegistryKeyPath { get; init; }

    /// <summary>
    /// Takes effect only when the installer process started and the process path is known.
    /// </summary>
    public bool RestartAfterUpdate { get; init; } = true;
}
