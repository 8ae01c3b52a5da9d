using System.Diagnostics;

using ZALVOTRO.Collections;
using ZALVOTRO.Core;
using ZALVOTRO.School.Untis.Abstraction;
using ZALVOTRO.School.Untis.Collections;

namespace ZALVOTRO.School.Untis;

/// <summary>
/// Stunde, die zu einem bestimmten Tag und einer bestimmten Stundennummer gehört.
/// Kann als Blaupause zweier Unterrichte dienen.
/// </summary>
[DebuggerDisplay("{ToString(),nq}")]
public class VerplanteStunde : CustomStunde
{
    /// <inheritdoc/>
    public override string ToString() => $"{Position}: {Fach?.Name ?? "?"} ({Klassen}) [{Lehrer?.Name ?? "?"}] {{{Räume}}}";

    /// <summary>
    /// Aktuelle Position der Stunde.
    /// </summary>
    public DateAndHour Position { get; }

    /// <summary>
    /// Referenz der geplanten Stunde.
    /// </summary>
    public GeplanteStunde GeplanteStunde { get; }

    /// <inheritdoc/>
    public override Lehrer? Lehrer => GeplanteStunde.Lehrer;

    /// <inheritdoc/>
    public override Fach? Fach => GeplanteStunde.Fach;

    /// <inheritdoc/>
    public override KlassenCollection Klassen => GeplanteStunde.Klassen;

    /// <inheritdoc/>
    public override int Stunde => Position.Hour;

    /// <inheritdoc/>
    public override double Wert => GeplanteStunde.Wert;

    /// <inheritdoc/>
    /// <remarks>
    /// Die Stunde kann nicht importiert werden.
    /// Sie ist lediglich eine Referenz!
    /// </remarks>
    internal override void Import(ReadOnlySpan<string> cells) => throw new NotSupportedException();

    /// <summary>
    /// Gibt das Datum der Stunde zurück.
    /// </summary>
    public DateOnly Datum => Position.Date;

    /// <inheritdoc/>
    public override int Dauer => GeplanteStunde.Dauer;

    /// <inheritdoc/>
    public override Unterricht? Unterricht => GeplanteStunde.Unterricht;

    /// <inheritdoc/>
    public override DayOfWeek Wochentag => Position.Date.DayOfWeek;

    /// <summary>
    /// Builds a dated occurrence of a planned lesson; everything except the position is read
    /// through from the GeplanteStunde, so it does not hold its own copy.
    /// </summary>
    public VerplanteStunde(Stundenplan plan, GeplanteStunde geplanteStunde, DateAndHour position) : base(plan)
    {
        // Checked before use, because every overridden property dereferences GeplanteStunde.
        ArgumentNullException.ThrowIfNull(geplanteStunde);
        GeplanteStunde = geplanteStunde;
        Position = position;
        // The result is discarded; the call only evaluates Klassen on the referenced lesson.
        Klassen.FirstOrDefault();
    }
}
