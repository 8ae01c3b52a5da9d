namespace ZALVOTRO.UntisTool.WPF.Views.Settings;

/// <summary>
/// Die Verbindungsarten zum SMTP-Server; die Werte sind die Codes von
/// <see cref="ZALVOTRO.Net.Mail.SMTP.SMTPSettings.SecureSocketOptions"/>, die der MailKitMailService auswertet.
/// </summary>
internal enum MailConnectMode
{
    /// <summary>Ohne Verschlüsselung.</summary>
    None = -1,

    /// <summary>SSL/TLS gleich beim Verbindungsaufbau.</summary>
    SSL = 0,

    /// <summary>STARTTLS, verpflichtend.</summary>
    STARTTLS = 1,

    /// <summary>Automatisch nach Port gewählt.</summary>
    Auto = 2,

    /// <summary>TLS per STARTTLS, sofern der Server es anbietet.</summary>
    TLS = 99
}
