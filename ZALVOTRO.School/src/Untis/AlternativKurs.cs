using System;

namespace ZALVOTRO.School.Untis;

/// <summary>
/// Definiert einen Kurs für eine Klasse, richtet sich an Unterricht mit SG-Bildung.
/// </summary>
public class AlternativKurs
{
    public AlternativKurs(Unterricht unterricht, Fach fach, int priorität)
    {
        // Unterricht and Fach must be non-null; Priorität is taken without checking its range.
        this.Unterricht = unterricht ?? throw new ArgumentNullException(nameof(unterricht));
        this.Fach = fach ?? throw new ArgumentNullException(nameof(fach));
        this.Priorität = priorität;
    }
    /// <summary>
    /// Gibt den Unterricht zurück, zu dem der Kurs gehört.
    /// </summary>
    public Unterricht Unterricht { get; }

    /// <summary>
    /// Gibt das Fach des Kurses zurück.
    /// </summary>
    public Fach Fach { get; }
    /// <summary>
    /// Used for display, e.g. "Mathe (Prio 2)".
    /// </summary>
    public override string ToString() => $"{Fach.Name} (Prio {Priorität})";

    /// <summary>
    /// Gibt die Priorität des Kurses zurück.
    /// </summary>
    public int Priorität { get; }
}
