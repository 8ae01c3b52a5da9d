/*
 * Substitutions keyed by number; rows the base Prepare rejects are skipped, and so are rows whose
 * key is 0.
 */
using ZALVOTRO.School.Untis.Abstraction;

namespace ZALVOTRO.School.Untis.Collections;

public class VertretungenCollection(Stundenplan plan)
    : NumberedGlobalUntisElementCollection<Vertretung>(plan)
{
    protected override bool Prepare(ReadOnlySpan<string> cells, out int key)
        => base.Prepare(cells, out key) && key != 0;
}
