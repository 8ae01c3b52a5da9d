namespace ZALVOTRO.School.Untis.Abstraction;

/// <summary>
/// Eine Sammlung von nummerierten (ganzzahligen) globalen
/// <typeparamref name="TItem"/>-Objekten im Untis-Stundenplanformat.
/// </summary>
public class NumberedGlobalUntisElementCollection<TItem>(Stundenplan plan)
    : GlobalUntisElementCollection<int, TItem>(plan)
    where TItem : NumberedGlobalUntisElement
{
    /// <inheritdoc/>
    protected override bool Prepare(ReadOnlySpan<string> cells,
        out int key)
    {
        // With no cells there is no key; 0 is only a placeholder for the out parameter.
        if (cells.Length == 0)
        {
            key = 0;
            return false;
        }

        // Uses the current culture and default NumberStyles; a non-numeric or out-of-range first
        // cell yields false, not an exception.
        return int.TryParse(cells[0], out key);
    }
}
