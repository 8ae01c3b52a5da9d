/*
 * Compares characters by code unit, or by invariant upper-case form when case is ignored; the hash
 * uses the same upper-casing, so characters that count as equal also hash alike.
 */
namespace ZALVOTRO.Collections.Generic;

internal sealed class OrdinalComparer : CharComparer
{
    private readonly bool _ignoreCase;
    internal OrdinalComparer(bool ignoreCase) => _ignoreCase = ignoreCase;
    /// <inheritdoc />
    public override bool Equals(char x, char y)
    {
        if (x == y) return true;
        if (!_ignoreCase) return false;
        return char.ToUpperInvariant(x) == char.ToUpperInvariant(y);
    }
    /// <inheritdoc />
    public override int GetHashCode(char obj) => _ignoreCase ? char.ToUpperInvariant(obj) : obj;
}
