/*
 * Per-line CSV options, defaulting to a comma delimiter and a double quote.
 */
namespace ZALVOTRO.Text.CSV;
public class CSVLineSettings
{
    public char Delimiter { get; set; } = ',';
    public char QuoteChar { get; set; } = '"';
    public Quotes QuoteFlags { get; set; } = Quotes.Strings | Quotes.EmptyStrings | Quotes.NullStrings;
}
