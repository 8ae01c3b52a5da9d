using ZALVOTRO.School.Untis.Abstraction;

namespace ZALVOTRO.School.Untis.Collections;

public class KlausurenCollection(Stundenplan plan)
    : NumberedGlobalUntisElementCollection<Klausur>(plan)
{
    /// <summary>
    /// The key is the exam number from the third cell, which Klausur.Import reads as Number; the
    /// second cell holds the exam's name.
    /// </summary>
    protected override bool Prepare(ReadOnlySpan<string> cells, out int key)
    {
        if (cells.Length < 3)
        {
            key = 0;
            return false;
        }
        return int.TryParse(cells[2], out key);
    }
}
