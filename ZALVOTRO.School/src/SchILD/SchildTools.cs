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
    /// Reads the file by its header line, whose column names match the SchuelerID columns.
    /// </summary>
    public static IEnumerable<SchuelerID> LoadSchuelerIDs(string path)
    {
        // The records are materialized before the stream and the reader are disposed.
        using var stream = new FileStream(path, FileMode.Open);
        using var reader = new CSVReader<SchuelerID>(stream, DefaultCSVSettings);

        return reader.ReadRecords().ToList();
    }
}
