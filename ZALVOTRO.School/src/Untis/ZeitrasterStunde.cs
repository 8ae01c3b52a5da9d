using System.Diagnostics;

using ZALVOTRO.Core;
using ZALVOTRO.School.Untis.Abstraction;

namespace ZALVOTRO.School.Untis;

/// <summary>
/// Stunde aus einem <see cref="ZeitrasterTag"/>, um die Beginnzeiten einer Stunde im Tag zu definieren.
/// </summary>
[DebuggerDisplay("{DebuggerDisplay}")]
public class ZeitrasterStunde
{
    /// <summary>
    /// Gibt die Stundenbezeichnung für <see cref="DebuggerDisplayAttribute"/> zurück.
    /// </summary>
    public string DebuggerDisplay => Type != ZeitrasterStundenType.Empty ? Time.ToString()! : "";

    /// <summary>
    /// Gibt den Typ der Stunde an.
    /// </summary>
    public ZeitrasterStundenType Type { get; set; }

    /// <summary>
    /// Gibt den Zeitabschnitt der Stunde an.
    /// </summary>
    public Range<TimeOnly> Time { get; set; }
}
