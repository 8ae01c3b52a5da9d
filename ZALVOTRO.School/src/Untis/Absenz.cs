/*
 * Imports one absence row into the plan. The type letter selects the teacher, class or room
 * collection, and the named element is fetched from it or created there. The periods are
 * converted, the start and end are combined into a range, and the reason and text are stored.
 * Finally the absence is registered in the element's own Absenzen list.
 */
using System;
using System.ComponentModel.DataAnnotations.Schema;

using ZALVOTRO.Collections.ObjectModel;
using ZALVOTRO.Core;
using ZALVOTRO.School.Untis.Abstraction;
using ZALVOTRO.School.Untis.Contracts;

namespace ZALVOTRO.School.Untis;

/// <summary>
/// Beschreibt eine Abwesenheitsmeldung einer Lehrkraft, Schulklasse oder Raum.
/// In Untis finden sich verschiedene Abwesenheitsereignisse.
/// </summary>
[Table(FileName)]
public class Absenz(Stundenplan plan, int key) : CustomAbsenz(plan, key)
{
    /// <summary>
    /// Dateiname in Untis.
    /// </summary>
    public const string FileName = "GPU013.TXT";

    /// <summary>
    /// Gibt das Element zurück, das von dieser Abwesenheit betroffen ist.
    /// Als Element können Lehrkräfte, Klassen oder Räume betroffen sein.
    /// </summary>
    public ISupportsAbsenzen Element { get; private set; }

    internal override void Import(ReadOnlySpan<string> cells)
    {
        // The row uses cells 1 to 8: type letter, element name, start and end date, start and end
        // period, reason and text.
        base.TestCellCount(cells, 9);
        if (string.IsNullOrEmpty(cells[1]))
        {
            throw new ArgumentException("Absenzart darf nicht leer sein.", nameof(cells));
        }

        ArgumentException.ThrowIfNullOrEmpty(cells[2], nameof(cells));

        string elementName = cells[2];
        // Only the first character of the type cell selects the collection and it must be
        // uppercase L, K or R; any other first character throws.
        ISupportsAbsenzen element = cells[1][0] switch
        {
            'L' => Plan.Lehrer.GetOrAdd(elementName, key => new Lehrer(Plan, key)),
            'K' => Plan.Klassen.GetOrAdd(elementName, key => new Klasse(Plan, key)),
            'R' => Plan.Räume.GetOrAdd(elementName, key => new Raum(Plan, key)),
            _ => throw new ArgumentException($"Unbekannte Absenzart '{cells[1]}'. Erwartet wird 'L', 'K' oder 'R'!", nameof(cells))
        };
        int startIndex = cells[5].ParseOrDefault(0);
        int endIndex = cells[6].ParseOrDefault(0);
        // With NullteStunde set, Untis period numbers shift down by one, so period 3 becomes 2,
        // while 0 stays 0. An empty or unparsable period cell becomes 0 through ParseOrDefault(0).
        int startPeriod = (Plan.NullteStunde && startIndex > 0) ? startIndex - 1 : startIndex;
        int endPeriod = (Plan.NullteStunde && endIndex > 0) ? endIndex - 1 : endIndex;
        DateOnly startDate = cells[3].ParseUntisDate();

        DateOnly endDate = cells[4].ParseUntisDate();

        try
        {
            // Any exception from building the range is rethrown as an ArgumentException for the
            // cells, keeping the original as inner exception.
            Date = Range<DateAndHour>.CreateNormalized(
                new DateAndHour(startDate, startPeriod),
                new DateAndHour(endDate, endPeriod));
        }
        catch (Exception ex)
        {
            throw new ArgumentException($"Fehler beim Erstellen des Datumsbereichs für Absenz: {ex.Message}", nameof(cells), ex);
        }

        if (!string.IsNullOrEmpty(cells[7]))
        {
            // The reason is fetched by name from the plan's Absenzgründe and created there when
            // missing; an empty reason cell leaves Grund unchanged.
            this.Grund = Plan.Absenzgründe.GetOrAdd(cells[7], name => new Absenzgrund(this.Plan, name));
        }

        this.Text = cells[8];
        // The absence is added to the element's Absenzen only after every cell parsed, so a row
        // that throws earlier is not listed there, though its element may already have been
        // created.
        this.Element = element;
        Element.Absenzen.Add(this);
    }

}
