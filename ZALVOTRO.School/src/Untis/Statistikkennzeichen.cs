/*
 * Holds a set of characters as an immutable value. The public constructor, FromString and the
 * implicit conversion from string drop duplicate characters and sort the rest by character code,
 * so "CAB" and "BCA" both become "ABC" and compare equal. Add and the + operators rebuild through
 * that constructor and so keep the normalized form. Remove and the - operators take out one
 * character without sorting again. Equality, hashing, ordering and every comparison operator use
 * ordinal comparison of the normalized string, and enumeration yields its characters in that
 * order.
 */
using System.ComponentModel;
using System.Text.Json.Serialization;
using ZALVOTRO.School.Untis.Converter;
using ZALVOTRO.School.Untis.Json;

namespace ZALVOTRO.School.Untis
{
    /// <summary>
    /// Conversion through TypeDescriptor and System.Text.Json is routed to the two named converter
    /// types.
    /// </summary>
    [TypeConverter(typeof(StatistikkennzeichenConverter))]
    [JsonConverter(typeof(StatistikkennzeichenJsonConverter))]
    public readonly struct Statistikkennzeichen : System.Collections.Generic.IEnumerable<Char>, IEquatable<Statistikkennzeichen>, IComparable, IComparable<Statistikkennzeichen>
    {
        public static readonly Statistikkennzeichen Empty = new Statistikkennzeichen(String.Empty);

        /// <summary>
        /// This is null only in a default-initialized struct, which bypasses every constructor; all
        /// readers go through Value, so default(Statistikkennzeichen) behaves like Empty.
        /// </summary>
        private readonly String? _value;

        private String Value => _value ?? string.Empty;

        public static Boolean Equals(Statistikkennzeichen left, Statistikkennzeichen right)
        {
            return left.Value == right.Value;
        }

        public override String ToString() => Value;

        public override Boolean Equals(Object? obj) => obj is Statistikkennzeichen k && Equals(k);

        /// <summary>
        /// The hash is ordinal, so values that are equal under the ordinal Equals produce the same
        /// hash code.
        /// </summary>
        public override Int32 GetHashCode() => this.Value.GetHashCode(StringComparison.Ordinal);

        System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator() => Value.GetEnumerator();

        public System.Collections.Generic.IEnumerator<Char> GetEnumerator() => Value.GetEnumerator();

        public Boolean Equals(Statistikkennzeichen other)
        {
            return String.Equals(Value, other.Value, StringComparison.Ordinal);
        }

        public Int32 CompareTo(Object? obj)
        {
            // Any instance sorts after null.
            if (obj is null)
            {
                return 1;
            }
            if (!(obj is Statistikkennzeichen))
            {
                throw new ArgumentException("Objekt ist kein Statistikkennzeichen", nameof(obj));
            }

            return CompareTo((Statistikkennzeichen)obj);
        }

        public Int32 CompareTo(Statistikkennzeichen other) => String.CompareOrdinal(Value, other.Value);

        public Statistikkennzeichen(String? value)
        {
            if (String.IsNullOrEmpty(value))
            {
                _value = string.Empty;
                return;
            }

#pragma warning disable CA1311 // Specify a culture or use an invariant version
            // Distinct keeps the first occurrence of each character, and OrderBy uses the default
            // char comparer, which orders by UTF-16 code, so "b a b" becomes " ab" with the space
            // first.
            var v = String.Concat(value.Distinct().OrderBy(c => c));
#pragma warning restore CA1311 // Specify a culture or use an invariant version

            this._value = v;
        }
        /// <summary>
        /// Stores the string unchanged. Remove uses this constructor because deleting one character
        /// from a string that is already distinct and sorted leaves it distinct and sorted.
        /// </summary>
        private Statistikkennzeichen(String? value, Boolean preserveOrder)
        {
            this._value = value ?? String.Empty;
        }

        public static implicit operator Statistikkennzeichen(string? value)
        {
            return new Statistikkennzeichen(value);
        }

        public static Statistikkennzeichen FromString(string? value)
        {
            return new Statistikkennzeichen(value);
        }

        public static implicit operator string(Statistikkennzeichen value) => value.Value;

        public static Boolean operator ==(Statistikkennzeichen left, Statistikkennzeichen right) => left.Equals(right);

        public static Boolean operator !=(Statistikkennzeichen left, Statistikkennzeichen right) => !(left == right);

        public static Boolean operator <(Statistikkennzeichen left, Statistikkennzeichen right)
        {
            return String.CompareOrdinal(left.Value, right.Value) < 0;
        }

        public static Boolean operator <=(Statistikkennzeichen left, Statistikkennzeichen right)
        {
            return String.CompareOrdinal(left.Value, right.Value) <= 0;
        }

        public static Boolean operator >(Statistikkennzeichen left, Statistikkennzeichen right)
        {
            return String.CompareOrdinal(left.Value, right.Value) > 0;
        }

        public static Boolean operator >=(Statistikkennzeichen left, Statistikkennzeichen right)
        {
            return String.CompareOrdinal(left.Value, right.Value) >= 0;
        }

        public static Statistikkennzeichen operator +(Statistikkennzeichen k, Char value)
        {
            return k.Add(value);
        }

        public static Statistikkennzeichen operator +(Statistikkennzeichen k, String value)
        {
            return k.Add(value);
        }

        public static Statistikkennzeichen operator -(Statistikkennzeichen k, Char value)
        {
            return k.Remove(value);
        }

        public static Statistikkennzeichen Subtract(Statistikkennzeichen left, Char right)
        {
            return left.Remove(right);
        }

        public Char? ElementAtOrNull(Int32 index)
        {
            if (index < 0)
            {
                throw new ArgumentOutOfRangeException(nameof(index));
            }

            // Indexes into the normalized string, so position 0 holds the lowest character; an
            // index at or past the end yields null instead of throwing, for example index 2 on
            // "AB".
            if (Value is not null && index < Value.Length)
            {
                return Value[index];
            }

            return null;
        }

        public Statistikkennzeichen Add(Char c)
        {
            // A character that is already present returns the same value; otherwise the
            // constructor moves the appended character into sorted position, so "AC" plus 'B'
            // gives "ABC".
            if (this.Contains(c))
                return this;

            return new Statistikkennzeichen(Value + c);
        }
        public Statistikkennzeichen Add(String? s)
        {
            if (String.IsNullOrEmpty(s))
            {
                return this;
            }

            // The constructor removes duplicates shared by both strings, so "AB" plus "BD" gives
            // "ABD".
            return new Statistikkennzeichen(Value + s);
        }
        public Statistikkennzeichen Remove(Char c)
        {
            var value = this.Value;

            // The stored string holds each character once, so the ordinal search finds the only
            // occurrence; an absent character returns the value unchanged.
            var i = value.IndexOf(c, StringComparison.Ordinal);

            if (i < 0)
                return this;

            return new Statistikkennzeichen(value.Remove(i, 1), true);
        }

        public Boolean Contains(Char value)
        {
            return Value.Contains(value, StringComparison.Ordinal);
        }
    }
}
