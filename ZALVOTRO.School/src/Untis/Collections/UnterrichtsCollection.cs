/*
 * Lessons keyed by the integer in the first cell. When that cell is empty, the plan's counter
 * supplies the key and is then lowered by one, so each such row gets its own key.
 */
using ZALVOTRO.School.Untis.Abstraction;

namespace ZALVOTRO.School.Untis.Collections;

public class UnterrichtsCollection(Stundenplan plan)
    : NumberedGlobalUntisElementCollection<Unterricht>(plan)
{
    protected override bool Prepare(ReadOnlySpan<string> cells, out int key)
    {
        if (cells.Length == 0)
        {
            key = 0;
            return false;
        }
        if (string.IsNullOrEmpty(cells[0]))
        {
            key = Plan._unterrichtszähler--;
            return true;
        }
        return int.TryParse(cells[0], out key);
    }
}
