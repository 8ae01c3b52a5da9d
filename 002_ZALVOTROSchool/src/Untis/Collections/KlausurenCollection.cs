using ZALVOTRO.School.Untis.Abstraction;

namespace ZALVOTRO.School.Untis.Collections;

public class KlausurenCollection(Stundenplan plan)
    : NumberedGlobalUntisElementCollection<Klausur>(plan)
{
    /// <summary>
    /// The key is taken from the second cell; the first cell is not used as the key.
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
