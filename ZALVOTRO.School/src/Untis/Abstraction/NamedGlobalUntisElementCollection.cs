namespace ZALVOTRO.School.Untis.Abstraction;

/// <summary>
/// Eine Sammlung von benannten globalen <typeparamref name="TItem"/>-Objekten
/// im Untis-Stundenplanformat.
/// </summary>
public class NamedGlobalUntisElementCollection<TItem>(Stundenplan plan)
    : GlobalUntisElementCollection<string, TItem>(plan)
    where TItem : NamedGlobalUntisElement
{
    /// <inheritdoc/>
    protected override bool Prepare(ReadOnlySpan<string> cells,
        out string key)
    {
        // An empty line yields no key; key is still assigned because it is an out parameter.
        if (cells.Length == 0)
        {
            key = string.Empty;
            return false;
        }

        // The first cell is the key; false for an empty name, so such a line has no key.
        key = cells[0];
        return !string.IsNullOrEmpty(key);
    }
}
