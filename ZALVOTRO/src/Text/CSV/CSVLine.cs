/*
 * Builds one CSV record as text. Each Append writes a delimiter before every value except the
 * first, then the value itself, quoted and escaped according to QuoteFlags and the value's
 * content. ToString returns the record so far; the builder is never cleared, so one instance
 * serves one row.
 */
using System;
using System.Text;

namespace ZALVOTRO.Text.CSV;

public class CSVLine
{
    private CSVLineSettings settings;
    private readonly StringBuilder _stringBuilder;
    /// <summary>
    /// False until the first value has been appended.
    /// </summary>
    private bool _addDelimiter = false;

    public CSVLine(
        CSVLineSettings settings)
    {
        this.settings = settings;
        _stringBuilder = new StringBuilder();
    }

    /// <summary>
    /// Called without an argument, this adds only the separator and so leaves an empty cell: with
    /// comma as delimiter, Append("a").Append().Append("b") yields a,,b.
    /// </summary>
    public CSVLine Append()
    {
        if (_addDelimiter)
        {
            _stringBuilder.Append(settings.Delimiter);
        }
        else
        {
            _addDelimiter = true;
        }
        return this;
    }

    public CSVLine Append(object value) =>
        Append(value, format: null, provider: null);

    public CSVLine Append(object value, string? format) =>
        Append(value, format, provider: null);

    public CSVLine Append(object value, string? format, IFormatProvider? provider)
    {
        Append();

        if (value is null)
        {
            // Bei aktiver Option wird null als leerer, gequoteter Wert geschrieben.
            if ((settings.QuoteFlags & Quotes.NullStrings) == Quotes.NullStrings)
            {
                // Writes two quote characters for null; without the flag nothing is written, so
                // null looks the same as an empty string that is not quoted.
                _stringBuilder.Append(settings.QuoteChar, 2);
            }
            return this;
        }

        // String- oder Char-Value als "string" handeln
        string? stringValue = null;
        if (value is string str)
        {
            stringValue = str;
        }
        else if (value is char c)
        {
            stringValue = c.ToString();
        }

        if (stringValue is not null)
        {
            char quoteChar = settings.QuoteChar;
            char delimiter = settings.Delimiter;

            bool shouldQuote;

            if (stringValue.Length == 0)
            {
                // Sonderfall: Leerer String ("")
                // Prüfung: Ist das Wrapping für Leerstrings aktiv?
                shouldQuote = (settings.QuoteFlags & Quotes.EmptyStrings) == Quotes.EmptyStrings;
            }
            else
            {
                // Generelle Prüfung: Allgemeine String-Quoting-Option oder Notwendigkeit, da Sonderzeichen vorhanden sind
                shouldQuote =
                    (settings.QuoteFlags & Quotes.Strings) == Quotes.Strings ||
                    stringValue.Contains(quoteChar, StringComparison.Ordinal) ||
                    stringValue.Contains(delimiter, StringComparison.Ordinal) ||
                    stringValue.Contains('\n', StringComparison.Ordinal) ||
                    stringValue.Contains('\r', StringComparison.Ordinal);
            }

            if (shouldQuote)
            {
                _stringBuilder.Append(quoteChar);

                string quoteCharString = quoteChar.ToString();
                // Each quote inside the value is doubled and the whole value is wrapped: with
                // quote " and delimiter comma, x,"y" becomes "x,""y""".
                _stringBuilder.Append(
                    stringValue.Replace(
                        quoteCharString,
                        quoteCharString + quoteCharString,
                        StringComparison.Ordinal));

                _stringBuilder.Append(quoteChar);
            }
            else
            {
                _stringBuilder.Append(stringValue);
            }
            return this;
        }

        // Nicht-string Objekte
        if (value is IFormattable formattable)
        {
            // With a null format and a null provider, the current culture's general format
            // applies.
            _stringBuilder.Append(formattable.ToString(format, provider));
            return this;
        }

        _stringBuilder.Append(value.ToString());
        return this;
    }

    public override string ToString() => _stringBuilder.ToString();
}
