namespace ZALVOTRO.Collections.Generic;

/// <summary>
/// Character equality comparers, exposed as shared singletons in the manner of StringComparer.
/// </summary>
public abstract class CharComparer : IEqualityComparer<char>
{
    /// <summary>
    /// The instances have no mutable state, so one of each is shared across all callers.
    /// </summary>
    private static readonly OrdinalComparer s_ordinal = new(false);
    private static readonly OrdinalComparer s_ordinalIgnoreCase = new(true);

    /// <summary>
    /// Perform a case-sensitive comparison using the ordinal value of each character.
    /// </summary>
    public static CharComparer Ordinal => s_ordinal;

    /// <summary>
    /// Perform a case-insensitive comparison using the ordinal value of each character.
    /// </summary>
    public static CharComparer OrdinalIgnoreCase => s_ordinalIgnoreCase;

    /// <inheritdoc />
    public abstract bool Equals(char x, char y);
    /// <inheritdoc />
    public abstract int GetHashCode(char obj);
}
