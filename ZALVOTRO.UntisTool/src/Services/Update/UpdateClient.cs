using System.Net.Http;
using System.Security.Cryptography;

namespace ZALVOTRO.UntisTool.Services.Update;

/// <summary>
/// Liest die Update-Datei vom Update-Server und lädt das Installationsprogramm herunter.
/// </summary>
public sealed class UpdateClient
{
    private readonly UpdateOptions _options;
    private readonly HttpClient _httpClient;

    /// <summary>
    /// Erzeugt den Client mit den Update-Einstellungen und dem zu verwendenden
    /// <see cref="HttpClient"/>.
    /// </summary>
    public UpdateClient(UpdateOptions options, HttpClient httpClient)
    {
        ArgumentNullException.ThrowIfNull(options);
        ArgumentNullException.ThrowIfNull(httpClient);
        _options = options;
        _httpClient = httpClient;
    }

    /// <summary>
    /// Erzeugt den <see cref="HttpClient"/>, der für die gesamte Prozesslaufzeit lebt.
    /// </summary>
    public static HttpClient CreateHttpClient() => new() { Timeout = TimeSpan.FromMinutes(10) };

    /// <summary>
    /// Lädt die Update-Datei von <see cref="UpdateOptions.UpdateUrl"/> und liest sie.
    /// </summary>
    /// <exception cref="HttpRequestException">Der Server ist nicht erreichbar oder meldet einen Fehler.</exception>
    /// <exception cref="FormatException">Die Update-Datei ist unbrauchbar.</exception>
    public async Task<UpdateInfo> GetUpdateInfoAsync(CancellationToken cancellationToken = default)
    {
        string xml = await _httpClient.GetStringAsync(_options.UpdateUrl, cancellationToken).ConfigureAwait(false);
        return UpdateInfo.Parse(xml);
    }

    /// <summary>
    /// Lädt das Installationsprogramm in das <see cref="UpdateOptions.DownloadDirectory"/> und
    /// prüft die SHA-256-Prüfsumme, wenn die Update-Datei eine angibt.
    /// </summary>
    /// <param name="info">Das verfügbare Update.</param>
    /// <param name="progress">Empfängt den Fortschritt als Anteil von 0 bis 1.</param>
    /// <param name="cancellationToken">Bricht den Download ab.</param>
    /// <returns>Der Pfad der heruntergeladenen Datei.</returns>
    /// <exception cref="InvalidDataException">Die Prüfsumme stimmt nicht; die Datei wird gelöscht.</exception>
    public async Task<string> DownloadAsync(UpdateInfo info, IProgress<double>? progress, CancellationToken cancellationToken = default)
    {
        ArgumentNullException.ThrowIfNull(info);

        Directory.CreateDirectory(_options.DownloadDirectory);
        string fileName = Path.GetFileName(info.DownloadUrl.LocalPath);
        string path = Path.Combine(_options.DownloadDirectory, string.IsNullOrEmpty(fileName) ? "update.msi" : fileName);

        using HttpResponseMessage response = await _httpClient
            .GetAsync(info.DownloadUrl, HttpCompletionOption.ResponseHeadersRead, cancellationToken)
            .ConfigureAwait(false);
        response.EnsureSuccessStatusCode();
        long? length = response.Content.Headers.ContentLength;

        string hash;
        using (IncrementalHash sha256 = IncrementalHash.CreateHash(HashAlgorithmName.SHA256))
        {
            await using Stream source = await response.Content.ReadAsStreamAsync(cancellationToken).ConfigureAwait(false);
            await using FileStream target = File.Create(path);
            byte[] buffer = new byte[81920];
            long total = 0;
            int read;
            while ((read = await source.ReadAsync(buffer, cancellationToken).ConfigureAwait(false)) > 0)
            {
                await target.WriteAsync(buffer.AsMemory(0, read), cancellationToken).ConfigureAwait(false);
                sha256.AppendData(buffer, 0, read);
                total += read;
                if (length > 0)
                    progress?.Report((double)total / length.Value);
            }

            hash = Convert.ToHexString(sha256.GetHashAndReset());
        }

        if (info.Sha256 is not null && !string.Equals(hash, info.Sha256, StringComparison.OrdinalIgnoreCase))
        {
            File.Delete(path);
            throw new InvalidDataException("Die Prüfsumme des heruntergeladenen Updates stimmt nicht.");
        }

        progress?.Report(1);
        return path;
    }
}
