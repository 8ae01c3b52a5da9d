namespace ZALVOTRO.Text.CSV;

/// <summary>
/// Provides an enumertion of tokens to determine if CSV data will be enclosed in quotes.
/// </summary>
[Flags]
public enum Quotes
{
    /// <summary>
    /// Don't quote any data.
    /// </summary>
    None = 0,

    /// <summary>
    /// Quote strings only.
    /// </summary>
    Strings = 1,

    /// <summary>
    /// Quote empty strings only.
    /// </summary>
    EmptyStrings = 2,

    /// <summary>
    /// Quote null strings only.
    /// </summary>
    NullStrings = 4,

    /// <summary>
    /// Quote empty and null strings only.
    /// </summary>
    QuoteEmptyAndNullStrings = EmptyStrings | NullStrings,

    /// <summary>
    /// Quote characters only.
    /// </summary>
    Chars = 8,

    /// <summary>
    /// Quote numerics only
    /// </summary>
    Numerics = 16,

    /// <summary>
    /// Quote everything
    /// </summary>
    All = Strings | QuoteEmptyAndNullStrings | Chars | Numerics
}
