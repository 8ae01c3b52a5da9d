/*
 * Wraps a possibly null string as a value type that reads back as empty when null. Equality and
 * hashing use ordinal comparison of that text, while ordering goes through
 * AlphaNumComparer.CurrentCulture. Implicit conversions let it stand in for string in either
 * direction, and the TypeConverter attribute lets designers and settings turn it into text and
 * back.
 */
using System.ComponentModel;
using System.Diagnostics;
using ZALVOTRO.Collections.Generic;

namespace ZALVOTRO.Core;

[DebuggerDisplay("{Value,nq}")]
[TypeConverter(typeof(AlphaNumStringConverter))]
public readonly struct AlphaNumString : IComparable, IComparable<AlphaNumString>, IEquatable<AlphaNumString>
{
    /// <summary>
    /// Null both when built from null and in default(AlphaNumString); read it only through Value,
    /// which maps null to empty.
    /// </summary>
    private readonly string? _value;

    public AlphaNumString(string? value)
    {
        _value = value;
    }

    public override string ToString()
    {
        return Value;
    }

    public override int GetHashCode()
    {
        // The ordinal hash of Value puts null-backed and empty instances in the same bucket, which
        // matches the ordinal Equals.
        return Value.GetHashCode(StringComparison.Ordinal);
    }

    public override bool Equals(object? obj)
    {
        return obj is AlphaNumString cmpi && Equals(cmpi);
    }

    public int CompareTo(AlphaNumString other)
    {
        // Compares Value rather than the raw field, so a null-backed instance orders like an empty
        // string.
        return AlphaNumComparer.CurrentCulture.Compare(Value, other.Value);
    }

    int IComparable.CompareTo(object? obj)
    {
        if (obj is null)
        {
            // Follows the IComparable convention that any instance sorts after null.
            return 1;
        }

        if (obj is AlphaNumString other)
        {
            return CompareTo(other);
        }

        throw new ArgumentException("Objekt muss vom Typ AlphaNumString sein.");
    }

    public bool Equals(AlphaNumString other)
    {
        return string.Equals(Value, other.Value, StringComparison.Ordinal);
    }

    public static implicit operator AlphaNumString(string? value)
    {
        return new AlphaNumString(value);
    }

    public static implicit operator string(AlphaNumString value)
    {
        return value.Value;
    }

    public static bool operator ==(AlphaNumString left, AlphaNumString right)
    {
        return left.Equals(right);
    }

    public static bool operator !=(AlphaNumString left, AlphaNumString right)
    {
        return !left.Equals(right);
    }

    public static bool operator <(AlphaNumString left, AlphaNumString right)
    {
        return left.CompareTo(right) < 0;
    }

    public static bool operator <=(AlphaNumString left, AlphaNumString right)
    {
        return left.CompareTo(right) <= 0;
    }

    public static bool operator >(AlphaNumString left, AlphaNumString right)
    {
        return left.CompareTo(right) > 0;
    }

    public static bool operator >=(AlphaNumString left, AlphaNumString right)
    {
        return left.CompareTo(right) >= 0;
    }

    public string Value => _value ?? string.Empty;
}
