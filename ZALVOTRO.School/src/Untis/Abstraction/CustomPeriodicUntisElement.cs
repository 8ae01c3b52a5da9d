/*
 * Base types for plan elements whose presence is tracked per period. IsActive is false for every
 * period until set. Each Import marks the plan's current period as active and does nothing when
 * the plan has no period. The generic subclass adds a settable key and the same formatting as the
 * global elements: "G" or "K" returns the key text and any other format throws.
 */
using ZALVOTRO.Collections;
using System;
using System.Diagnostics.CodeAnalysis;
using System.Globalization;
using System.Text.Json.Serialization;

namespace ZALVOTRO.School.Untis.Abstraction;

public abstract class CustomPeriodicUntisElement(Stundenplan plan)
    : CustomPlanElement(plan)
{
    #region Eigenschaften

    public PeriodicData<bool> IsActive { get; } = new(false);
    #endregion

    #region Methoden
    /// <summary>
    /// Reads none of the cells; it only records that the element appeared in an import for the
    /// current period.
    /// </summary>
    internal override void Import(ReadOnlySpan<string> cells)
    {
        if (Plan.Periode is not null)
            IsActive[Plan.Periode] = true;
    }
    #endregion
}

public abstract class CustomPeriodicUntisElement<TKey>(Stundenplan plan)
    : CustomPeriodicUntisElement(plan), IKeyed<TKey>, IFormattable
    where TKey : IComparable
{
    #region Konstruktoren

    /// <summary>
    /// Erzeugt ein Element mit dem angegebenen Schlüssel.
    /// </summary>
    /// <param name="plan">Der <see cref="Stundenplan"/>, welchem dieses Element angehört.</param>
    /// <param name="key">Der Schlüssel dieses Elements.</param>
    protected CustomPeriodicUntisElement(Stundenplan plan, TKey key)
        : this(plan)
    {
        Key = key;
    }

    #endregion

    #region Methoden

    public virtual string ToString(string? format, IFormatProvider? formatProvider)
    {
        if (string.IsNullOrEmpty(format))
            format = "G";

        return format.ToUpperInvariant() switch
        {
            "G" or "K" => Key.ToString() ?? "",
            _ => throw new FormatException($"The \"{format}\" format string is not supported.")
        };
    }
    /// <summary>
    /// Passes the current culture, but the format method ignores the provider.
    /// </summary>
    public string ToString(string format) => ToString(format, CultureInfo.CurrentCulture);
    #endregion

    #region Properties

    public TKey Key { get; set; } = default!;

    #endregion

    public override string ToString() => Key?.ToString() ?? "";
}
