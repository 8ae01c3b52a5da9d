/*
 * Holds a customer's licence and checks its key against one derived from customer, product,
 * version, an optional module number and the expiry date. Scramble hashes the combined inputs with
 * MD5 and renders the hash in base 36 as dash-separated groups. IsValid recomputes that key for
 * each module variant and records the match in Modules. XML keeps only customer, key and expiry,
 * so after loading Modules exists only once IsValid is called.
 */
using System.Configuration;
using System.Diagnostics.CodeAnalysis;
using System.Globalization;
using System.Security.Cryptography;
using System.Text;
using System.Xml;
using System.Xml.Schema;
using System.Xml.Serialization;
using ZALVOTRO.Core;

namespace ZALVOTRO.Crypt;

[SettingsSerializeAs(SettingsSerializeAs.Xml)]
public sealed class Licence : IXmlSerializable, ICloneable
{
    public string Customer { get; set; } = "";
    public string Key { get; set; } = "";
    public DateOnly? ExpiryDate { get; set; }

    public int? Modules { get; private set; }

    XmlSchema? IXmlSerializable.GetSchema() => null;

    void IXmlSerializable.ReadXml(XmlReader reader)
    {
        // Elements are read in the fixed order Customer, Key, ExpiryDate, which is the order
        // WriteXml writes them.
        reader.ReadStartElement();
        Customer = reader.ReadElementString("Customer");
        Key = reader.ReadElementString("Key");

        var expiryDateText = reader.ReadElementString("ExpiryDate");
        if (!string.IsNullOrWhiteSpace(expiryDateText))
        {
            // The invariant year-month-day format matches WriteXml; an empty element leaves
            // ExpiryDate unchanged.
            ExpiryDate = DateOnly.ParseExact(expiryDateText, "yyyy-MM-dd", DateTimeFormatInfo.InvariantInfo);
        }
    }

    void IXmlSerializable.WriteXml(XmlWriter writer)
    {
        writer.WriteElementString("Customer", Customer);
        writer.WriteElementString("Key", Key);
        writer.WriteElementString("ExpiryDate", ExpiryDate?.ToString("yyyy-MM-dd", DateTimeFormatInfo.InvariantInfo) ?? "");
    }

    object ICloneable.Clone()
    {
        return Clone();
    }

    public Licence Clone()
    {
        return new Licence
        {
            Customer = Customer,
            Key = Key,
            ExpiryDate = ExpiryDate,
            Modules = Modules
        };
    }

    public bool IsValid(string product, string version)
    {
        return IsValid(product, version, DateTime.Now.ToDateOnly());
    }

    public bool IsValid(string product, string version, DateOnly expiryDate)
    {
        // Cleared first so a failed check never keeps a module number from an earlier match.
        Modules = null;
        if (Key == null) // should never happen
        {
            return false;
        }

        var isValid = Key.Equals(Scramble(Customer, product, version, null, ExpiryDate), StringComparison.OrdinalIgnoreCase);
        if (!isValid)
        {
            // Tries module numbers 0 and 1 in turn and stores the first match.
            for (int i = 0; i < 2; i++)
            {
                isValid = Key.Equals(Scramble(Customer, product, version, i, ExpiryDate), StringComparison.OrdinalIgnoreCase);

                if (isValid)
                {
                    Modules = i;
                    break;
                }
            }
        }

        // The licence must expire strictly after the given date, so on its expiry date it is
        // already invalid; a null expiry never expires.
        isValid &= (ExpiryDate == null || ExpiryDate.Value > expiryDate);

        return isValid;
    }

    private static readonly string[] s_toRemove = [" ", ".", ",", ";", "-"];

    public static string Scramble(string customer, string product, string version, int? modules, DateOnly? date)
    {
        ArgumentNullException.ThrowIfNull(customer);
        ArgumentNullException.ThrowIfNull(product);
        ArgumentNullException.ThrowIfNull(version);

        // Modules becomes four hex digits, so 1 appends 0001 and null appends nothing. The date
        // uses DateOnly's culture-dependent ToString, and a null date becomes DateOnly.MinValue.
        return Confuse(
            (date.GetValueOrDefault().ToString() + version + customer + product + (modules?.ToString("X4") ?? "")).Remove(s_toRemove).ToUpperInvariant());
    }

    private static string Confuse(string input)
    {
        ArgumentNullException.ThrowIfNull(input);

        var hash = MD5.HashData(Encoding.ASCII.GetBytes(input));

        if (hash.Length != 16)
        {
            throw new InvalidOperationException();
        }

        var value1 = BitConverter.ToUInt64(hash, 0);
        var value2 = BitConverter.ToUInt64(hash, 8);

        // A ulong needs up to 13 base-36 digits, so each half is padded to at least 12 and the
        // joined string holds 24 to 26 characters.
        string base36 = ToBase36(value1).PadLeft(12, '0') + ToBase36(value2).PadLeft(12, '0');

        // Each insert index counts the dashes added before it, so 24 characters become six groups
        // of four joined by five dashes.
        string result = base36.Left(24)
            .Insert(4, "-")
            .Insert(9, "-")
            .Insert(14, "-")
            .Insert(19, "-")
            .Insert(24, "-");

        return result;
    }

    private static string ToBase36(ulong value)
    {
        const string chars = "0123456789ABCDEFGHIJKLMNOPQRSTUVWXYZ";
        var sb = new StringBuilder(13);

        do
        {
            // Digits are prepended, least significant first: 37 yields 1 and then 1, giving 11.
            // The do-while still emits 0 for zero.
            sb.Insert(0, chars[(int)(value % 36)]);
            value /= 36;
        }
        while (value != 0);

        return sb.ToString();
    }
}
