using ZALVOTRO.School.SchILD.Schemas;
using ZALVOTRO.Text.CSV;
using System.Globalization;
using System.Text;

namespace ZALVOTRO.School.SchILD;

/// <summary>
/// Helpers and defaults for the pipe-delimited exchange files.
/// </summary>
public static class SchildTools
{
    /// <summary>
    /// Das Standard-CSV-Format von SchILD-ASV.
    /// </summary>
    public static readonly CSVFileSettings DefaultCSVSettings
        = new()
        {
            CultureInfo = new CultureInfo("de-DE"),
            HasHeader = true,
            Encoding = Encoding.UTF8,
            LineSettings = new()
            {
                Delimiter = '|',
                QuoteFlags = Quotes.None
            }
        };

    /// <summary>
    /// Reads the file without a header line, even though the default settings declare one.
    /// </summary>
    public static IEnumerable<SchuelerID> LoadSchuelerIDs(string path)
    {
        // Both the stream and the reader are disposed when this method returns, so the returned
        // sequence must already be materialized by ReadRecords or it will fail when enumerated.
        using var stream = new FileStream(path, FileMode.Open);
        using var reader = new CSVReader<SchuelerID>(stream,
            DefaultCSVSettings, hasHeader: false);

        return reader.ReadRecords();
    }
}
