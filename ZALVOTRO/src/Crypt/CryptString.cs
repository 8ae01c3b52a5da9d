/*
 * Holds a secret as observable plain text and exposes it through Encrypted as Windows-protected
 * Base64 text. String-based settings serialization reaches that form through CryptStringConverter.
 */
using System.ComponentModel;
using System.Configuration;
using CommunityToolkit.Mvvm.ComponentModel;

namespace ZALVOTRO.Crypt;

[SettingsSerializeAs(SettingsSerializeAs.String)]
[TypeConverter(typeof(CryptStringConverter))]
public partial class CryptString : ObservableObject
{
    [ObservableProperty]
    public partial string Decrypted { get; set; } = "";

    public override bool Equals(object? obj)
    {
        // Equality and the hash depend only on the plain text.
        return obj is CryptString cs && Equals(Decrypted, cs.Decrypted);
    }

    public override int GetHashCode()
    {
        return Decrypted?.GetHashCode() ?? 0;
    }
    
    [System.Runtime.Versioning.SupportedOSPlatform("windows")]
    public string Encrypted
    {
        get => Secure.EncryptString(Decrypted);
        // Text that fails to decrypt sets Decrypted to an empty string instead of throwing.
        set => Decrypted = Secure.DecryptString(value);
    }
}
