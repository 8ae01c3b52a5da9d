using ZALVOTRO.School.Untis.Abstraction;

namespace ZALVOTRO.School.Untis.Collections;

/// <summary>
/// Die Veranstaltungen des Stundenplans, nach ihrer Nummer geordnet.
/// </summary>
public class VeranstaltungsCollection(Stundenplan plan)
    : NumberedGlobalUntisElementCollection<Veranstaltung>(plan)
{
    /// <summary>
    /// Der Schlüssel ist die Nummer aus der zweiten Zelle, die Veranstaltung.Import als Number liest.
    /// </summary>
    protected override bool Prepare(ReadOnlySpan<string> cells, out int key)
    {
        if (cells.Length < 2)
        {
            key = 0;
            return false;
        }
        return int.TryParse(cells[1], out key);
    }
}
