/*
 * Base for plan elements identified by a comparable key, which is normally set through the
 * constructor and is left out of JSON serialization. Both ToString overloads show only the key. A
 * null or empty format, or "G" or "K" in any letter case, gives the key text, or an empty string
 * for a null key. Any other format throws a FormatException.
 */
using ZALVOTRO.Collections;
using System.Diagnostics.CodeAnalysis;
using System.Text.Json.Serialization;

namespace ZALVOTRO.School.Untis.Abstraction;

public abstract class CustomGlobalUntisElement<TKey>
    : CustomPlanElement, IKeyed<TKey>, IFormattable
    where TKey : IComparable
{
    #region Konstruktoren

    /// <summary>
    /// This constructor leaves Key at its default, and the attribute warns callers to pass a key
    /// instead.
    /// </summary>
    [Obsolete("Number/key sollte angegeben werden!")]
    protected CustomGlobalUntisElement(Stundenplan plan) : base(plan) { }

    protected CustomGlobalUntisElement(Stundenplan plan, TKey key) : base(plan)
    {
        Key = key;
    }

    #endregion

    #region Properties

    [JsonIgnore]
    public TKey Key { get; [param: DisallowNull] set; }

    #endregion

    #region Methoden

    /// <summary>
    /// Gibt den String mit dem datenbankinternen Namen oder Nummer des Elements an.
    /// </summary>
    public override string ToString() => Key?.ToString() ?? "";

    public virtual string ToString(string? format, IFormatProvider? formatProvider)
    {
        if (string.IsNullOrEmpty(format))
            format = "G";

        string retval;
        switch (format.ToUpperInvariant())
        {
            case "G":
            case "K":
                retval = ToString();
                break;
            default:
                throw new FormatException($"The {format} format string is not supported.");
        }
        return retval;
    }

    #endregion
}
