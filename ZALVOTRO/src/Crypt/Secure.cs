/*
 * Protects strings with Windows DPAPI for the current user and stores the results as Base64. It
 * also moves text into and out of SecureString. Encryption and decryption share the fixed
 * s_entropy bytes, which must match for a round trip.
 */
using System.Runtime.InteropServices;
using System.Security.Cryptography;
using System.Security;
using System.Text;

namespace ZALVOTRO.Crypt;

[System.Runtime.Versioning.SupportedOSPlatform("windows")]
public static class Secure
{
    private static readonly byte[] s_entropy = Encoding.Unicode.GetBytes("Salt Is Not A Password");

    public static string EncryptString(this string input)
    {
        if (input == null)
        {
            return "";
        }

        // CurrentUser scope means only the same Windows user can decrypt the result.
        var encryptedData = ProtectedData.Protect(Encoding.Unicode.GetBytes(input), s_entropy, DataProtectionScope.CurrentUser);
        return Convert.ToBase64String(encryptedData);
    }

    public static string DecryptString(this string encryptedData)
    {        
        if (encryptedData == null)
        {
            return "";        
        }

        // Malformed Base64 and data that fails to unprotect both yield an empty string, so a
        // failure looks the same as empty plain text.
        try
        {
            var decryptedData = ProtectedData.Unprotect(Convert.FromBase64String(encryptedData), s_entropy, DataProtectionScope.CurrentUser);
            return Encoding.Unicode.GetString(decryptedData);
        }
        catch (CryptographicException)
        {
            return "";
        }
        catch (FormatException)
        {
            return "";
        }
    }

    public static SecureString? ToSecureString(this IEnumerable<char>? input)
    {
        if (input == null)
        {
            return null;
        }

        var secureString = new SecureString();

        foreach (var c in input)
        {
            secureString.AppendChar(c);
        }

        // Made read-only so the returned instance cannot be changed afterwards.
        secureString.MakeReadOnly();

        return secureString;
    }

    public static string? ToInsecureString(this SecureString? input)
    {
        if (input == null)
        {
            return null;
        }

        var ptr = Marshal.SecureStringToBSTR(input);

        try
        {
            return Marshal.PtrToStringBSTR(ptr);
        }
        finally
        {
            // Zeroes the unmanaged copy before freeing it, even if the conversion throws.
            Marshal.ZeroFreeBSTR(ptr);
        }
    }
}
