using System.Globalization;
using System.IO;
using System.Xml;
using System.Xml.Linq;

namespace ZALVOTRO.UntisTool.Services.Update;

/// <summary>
/// Beschreibt ein verfuegbares Software-Update, wie es in der Update-Datei auf dem
/// Update-Server steht. Die Datei ist ein kleines XML, das vom Client selbst gelesen
/// wird.
/// </summary>
/// <remarks>
/// Beispiel:
///
/// <code>
/// &lt;?xml version="1.0" encoding="utf-8"?&gt;
/// &lt;item&gt;
///   &lt;version&gt;2026.1.0&lt;/version&gt;
///   &lt;url&gt;https://updates.example/update/ZALVOTRO.UntisTool.msi&lt;/url&gt;
///   &lt;checksum algorithm="SHA256"&gt;AB12...&lt;/checksum&gt;
///   &lt;changelog&gt;https://updates.example/update/changelog.html&lt;/changelog&gt;
///   &lt;mandatory&gt;false&lt;/mandatory&gt;
/// &lt;/item&gt;
/// </code>
///
/// </remarks>
public sealed record UpdateInfo(
    Version Version,
    Uri DownloadUrl,
    Uri? ChangelogUrl = null,
    bool Mandatory = false,
    string? Sha256 = null
)
{
    /// <summary>
    /// Liest eine Update-Datei (Typ item).
    /// </summary>
    /// <remarks>
    /// Die Prüfsumme steht im Knoten <c>checksum</c> und muss SHA256 sein.
    /// Ein unbekannter Algorithmus wird abgelehnt statt stillschweigend ignoriert zu
    /// werden.
    /// </remarks>
    /// <exception cref="FormatException">
    /// Das XML ist kein gueltiges <c>item</c>, Pflichtknoten fehlen oder Werte sind
    /// unbrauchbar.
    /// </exception>
    public static UpdateInfo Parse(string xml)
    {
        // Only a null argument raises ArgumentNullException; every other failure in this method
        // surfaces as FormatException, so callers can catch that one type.
        ArgumentNullException.ThrowIfNull(xml);

        XDocument document;
        try
        {
            using StringReader reader = new(xml);
            // DTD-Verarbeitung voellig absperren. XML mit DTD kennt externe Entities (XXE)
            // und laesst sich fuer Dateizugriff oder Denial of Service missbrauchen.
            XmlReaderSettings settings = new()
            {
                DtdProcessing = DtdProcessing.Prohibit,
                XmlResolver = null,
            };
            using XmlReader xmlReader = XmlReader.Create(reader, settings);
            // XmlException from loading is rewrapped below, which keeps the FormatException
            // contract of Parse.
            document = XDocument.Load(xmlReader);
        }
        catch (XmlException exception)
        {
            throw new FormatException("Die Update-Datei ist kein gültiges XML.", exception);
        }

        XElement? item = document.Root;
        // The root is matched by local name only, so an item element in any namespace is accepted,
        // while child lookups below use unqualified names and would miss namespaced children.
        if (item is not { Name.LocalName: "item" })
        {
            throw new FormatException("Die Update-Datei enthält kein <item>.");
        }

        string versionText =
            Element(item, "version")
            ?? throw new FormatException("Die Update-Datei enthält keine <version>.");
        // Version.TryParse needs two to four numeric parts, so "2026" alone or "2026.1.0-beta" is
        // rejected here.
        if (!Version.TryParse(versionText, out Version? version))
        {
            throw new FormatException($"Ungültige Version in der Update-Datei: {versionText}");
        }

        string downloadText =
            Element(item, "url") ?? throw new FormatException("Die Update-Datei enthält keine <url>.");
        // Relative addresses are refused because the download has no base URI to resolve against.
        if (!Uri.TryCreate(downloadText, UriKind.Absolute, out Uri? downloadUrl))
        {
            throw new FormatException($"Ungültige Adresse in der Update-Datei: {downloadText}");
        }

        string? changelogText = Element(item, "changelog");
        // An unparsable changelog address is dropped to null instead of failing, since the
        // changelog is optional.
        Uri? changelogUrl =
            changelogText is not null && Uri.TryCreate(changelogText, UriKind.Absolute, out Uri? changelog)
                ? changelog
                : null;

        string? mandatoryText = Element(item, "mandatory");
        // Anything other than "true" or "false" (case-insensitive), for example "1" or "yes",
        // counts as not mandatory.
        bool mandatory = mandatoryText is not null && bool.TryParse(mandatoryText, out bool parsedMandatory)
            ? parsedMandatory
            : false;

        // Der Algorithmus-Vergleich ist bewusst ohne Gross-/Kleinschreibung, und die
        // Hex-Ziffern danach werden auf Grossbuchstaben gebracht, damit ein Vergleich
        // nicht an der Schreibweise scheitert.
        string? sha256 = null;
        XElement? checksumElement = item.Element("checksum");
        if (checksumElement is not null)
        {
            // A checksum element without an algorithm attribute is treated as SHA256.
            string algorithm = checksumElement.Attribute("algorithm")?.Value ?? "SHA256";
            if (!string.Equals(algorithm, "SHA256", StringComparison.OrdinalIgnoreCase))
            {
                throw new FormatException(
                    $"Prüfsumme \"{algorithm}\" wird nicht unterstützt (nur SHA256)."
                );
            }

            // An empty checksum element yields an empty string here, not null, unlike the optional
            // text nodes read through Element.
            sha256 = checksumElement.Value.Trim().ToUpper(CultureInfo.InvariantCulture);
        }

        return new UpdateInfo(version, downloadUrl, changelogUrl, mandatory, sha256);
    }

    /// <summary>
    /// Gibt den Textinhalt eines Knotens zurück oder null, wenn der Knoten fehlt oder
    /// leer ist.
    /// </summary>
    private static string? Element(XElement item, string name)
    {
        // Whitespace-only content counts as missing, so "  " returns null just like an absent
        // element.
        string? text = item.Element(name)?.Value.Trim();
        return text is { Length: > 0 } ? text : null;
    }
}
