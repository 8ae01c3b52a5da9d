using System.Globalization;
using System.Text;
using System.Text.Json.Serialization;

namespace ZALVOTRO.Text.CSV;

/// <summary>
/// HasHeader defaults to false, which LoadList rejects. Encoding and CultureInfo are not
/// serialized, so loaded settings always have UTF-8 and the current culture.
/// </summary>
public class CSVFileSettings
{
    public bool HasHeader { get; set; } = false;

    /// <summary>
    /// Gibt an, in welcher Kodierung die CSV-Datei gespeichert ist.
    /// </summary>
    [JsonIgnore]
    public Encoding Encoding { get; set; } = Encoding.UTF8;

    [JsonIgnore]
    public CultureInfo CultureInfo { get; set; } = CultureInfo.CurrentCulture;

    public CSVLineSettings LineSettings { get; set; } = new CSVLineSettings();
}
