using ZALVOTRO.Collections;
using ZALVOTRO.Core;
using ZALVOTRO.School.Untis.Abstraction;
using ZALVOTRO.School.Untis.Collections;
using ZALVOTRO.School.Untis.Events;

namespace ZALVOTRO.School.Untis;

/// <summary>
/// Veranstaltung, die von Lehrern und/oder Schülern zu bestimmten Zeiten wahrgenommen wird.
/// </summary>
public class Veranstaltung : CustomAbsenz
{
    /// <summary>
    /// Creates the collections empty and sets Wert to 1.0, so an event whose Fach is null at plan
    /// load keeps a factor of 1.
    /// </summary>
    public Veranstaltung(Stundenplan plan, int number) : base(plan, number)
    {
        Absenzen = new(plan);
        Klassen = new(plan);
        Klassenteile = new(plan);
        Lehrer = new(plan);
        Räume = new(plan);
        Wert = 1.0;
    }

    /// <summary>
    /// Gibt alle korrespondierenden <see cref="Absenz"/>-Elemente an den verschiedenen Tagen zurück.
    /// </summary>
    public AbsenzCollection Absenzen { get; }

    /// <summary>
    /// Gibt alle Klassen/Gruppen/Schülergruppen zurück, welche im Unterricht zugeteilt sind.
    /// </summary>
    public KlassenCollection Klassen { get; }

    /// <summary>
    /// Gibt alle Klassenteile (Wahlgruppen/Klassengruppen) zurück, welche im Unterricht zugeteilt sind.
    /// </summary>
    public KlassenCollection Klassenteile { get; }

    /// <summary>
    /// Fiktiver Schüler mit dem "Namen" der Schülergruppe.
    /// </summary>
    public Schülergruppe? Schülergruppe { get; set; }

    /// <summary>
    /// Gibt alle Lehrer zurück, welche im Unterricht zugeteilt sind.
    /// </summary>
    public LehrerCollection Lehrer { get; }

    /// <summary>
    /// Gibt alle Räume zurück, welche im Unterricht zugeteilt sind.
    /// </summary>
    public RaumCollection Räume { get; }

    /// <summary>
    /// Gibt das Fach zurück, welches für die Stunde verwendet wird.
    /// </summary>
    public Fach? Fach { get; set; }

    /// <summary>
    /// Gibt an, dass diese Veranstaltung gezählt werden soll.
    /// </summary>
    public bool Zählen { get; set; }

    /// <summary>
    /// Gibt den Wert dieser Veranstaltung zurück.
    /// </summary>
    public double Wert { get; set; }

    internal override void Import(ReadOnlySpan<string> cells)
    {
        // Expects 17 cells; indices 1 to 16 are read below.
        TestCellCount(cells, 17);

        Number = cells[1].ParseOrDefault(0);

        var startHour = cells[3].ParseOrDefault(0);
        var endHour = cells[6].ParseOrDefault(0);
        // With a zeroth period in the plan, imported hour numbers are shifted down by one, e.g. 3
        // becomes 2; hour 0 stays 0 so it never turns negative.
        if (Plan.NullteStunde)
        {
            if (startHour > 0)
                startHour--;
            if (endHour > 0)
                endHour--;
        }
        var startDate = cells[2].ParseUntisDate();
        var endDate = cells[5].ParseUntisDate();
        var start = new DateAndHour(startDate, startHour);
        var end = new DateAndHour(endDate, endHour);
        // Normalizing the range keeps start before end even if the export lists them swapped.
        Date = Range<DateAndHour>.CreateNormalized(start, end);

        Klassen.ParseTildeSeperated(cells[8].AsSpan(), Plan.Klassen);
        Klassenteile.ParseTildeSeperated(cells[9].AsSpan(), Plan.Klassen);
        Lehrer.ParseTildeSeperated(cells[10].AsSpan(), Plan.Lehrer);
        Räume.ParseTildeSeperated(cells[11].AsSpan(), Plan.Räume);

        // Fach, Schülergruppe and Grund are looked up by name in the plan, created when not yet
        // present, or left at the default for an empty cell.
        Fach = Plan.Fächer.FindOrCreateOrDefault(cells[12]);
        Schülergruppe = Plan.Schülergruppen.FindOrCreateOrDefault(cells[13]);

        Grund = Plan.Absenzgründe.FindOrCreateOrDefault(cells[14]);
        Text = cells[15];
        // Only the exact text "1" counts as true; anything else, including an empty cell, gives
        // false.
        Zählen = cells[16] == "1";

        // Absences are matched only once the whole plan is loaded, since they may be imported
        // after this event.
        Plan.Loaded += PlanLoaded;
    }

    /// <summary>
    /// Takes the subject factor as value and collects absences with the same date range and reason
    /// whose element is one of this event's teachers, classes or rooms.
    /// </summary>
    private void PlanLoaded(object? sender, PlanEventArgs e)
    {
        if (Fach != null)
            Wert = Fach.Faktor;

        var collection = e.Plan.Absenzen
            .Where(absenz => absenz.Date == Date && absenz.Grund == Grund);

        // Klassenteile and Schülergruppe take no part in this match.
        collection = collection
            .Where(absenz => Lehrer.Contains(absenz.Element) || Klassen.Contains(absenz.Element) || Räume.Contains(absenz.Element));

        Absenzen.AddRange(collection);
    }
}
