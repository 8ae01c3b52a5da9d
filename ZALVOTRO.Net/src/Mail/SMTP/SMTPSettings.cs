using System.ComponentModel.DataAnnotations;
using System.Text.Json.Serialization;
using ZALVOTRO.Crypt;
using ZALVOTRO.Text.Json.Converter;

namespace ZALVOTRO.Net.Mail.SMTP;

/// <summary>
/// Bound to the MailKit service below; the Range attributes take effect only where data-annotation
/// validation is run.
/// </summary>
public class SMTPSettings
{
    [CryptAttribute]
    [JsonConverter(typeof(CryptStringJsonConverter))]
    public string Password { get; set; } = "";

    public string Username { get; set; } = "";

    public string Host { get; set; } = "";

    /// <summary>
    /// Default 587 matches the default SecureSocketOptions value 2 (Auto).
    /// </summary>
    [Range(1, 65535)]
    public int Port { get; set; } = 587;

    /// <summary>
    /// When false, Username and Password are never sent to the server.
    /// </summary>
    public bool NeedAuthentification { get; set; }

    /// <summary>
    /// SSL/TLS Verschlüsselungsmodus.
    /// -1 = None, 0 = SslOnConnect, 1 = StartTls, 2 = Auto, 99 = StartTlsWhenAvailable
    /// </summary>
    public int SecureSocketOptions { get; set; } = 2;

    /// <summary>Max. Anzahl Wiederholungsversuche bei transientem Fehler (4xx).</summary>
    [Range(0, 20)]
    public int MaxRetries { get; set; } = 3;

    /// <summary>Basis-Wartezeit in Sekunden zwischen Wiederholungsversuchen (exponentielles Backoff).</summary>
    [Range(1, 3600)]
    public int RetryDelaySeconds { get; set; } = 60;

    /// <summary>
    /// Drosselung: Maximal zugelassene Anzahl abgesendeter Mails pro Minute.
    /// 0 = keine Drosselung.
    /// </summary>
    [Range(0, 10000)]
    public int MaxMailsPerMinute { get; set; }
}
