// Stand-in for the Untis program: reads a plan archive (zip of an export folder as described in
// ZALVOTRO.School/IMPORT.md, files at the archive root) and writes its export files.
using System.IO.Compression;
using System.Text;

namespace ZALVOTRO.Stubs.Untis;

/// <summary>
/// Eine Plandatei des Untis-Ersatzes: ein Zip-Archiv mit <c>master.txt</c>, <c>master.xml</c> und
/// den GPU-Dateien (auch in Unterordnern wie <c>P1/</c>). Eine MultiUser-Datenbank
/// <c>DB~Schulnummer~Schuljahr</c> ist das Archiv <c>Schulnummer~Schuljahr.zip</c> im Ordner der
/// Umgebungsvariablen <c>UNTIS_MULTIUSER</c>; sie öffnet sich nur mit <c>/user=</c>.
/// </summary>
internal sealed class PlanArchive
{
    private const string MasterTxt = "master.txt";
    private const string MasterXml = "master.xml";

    private readonly string _planFile;
    private readonly Dictionary<string, byte[]> _files;

    private PlanArchive(string planFile, Dictionary<string, byte[]> files)
    {
        _planFile = planFile;
        _files = files;
    }

    /// <summary>
    /// Liest das ganze Archiv in den Speicher, damit bei einem Lesefehler nichts geschrieben wird.
    /// </summary>
    public static PlanArchive Open(string planFile, IReadOnlyDictionary<string, string> options)
    {
        string archivePath = planFile;
        if (planFile.StartsWith("DB~", StringComparison.OrdinalIgnoreCase))
        {
            if (!options.TryGetValue("user", out string? user) || string.IsNullOrEmpty(user))
                throw new IOException($"Anmeldung an \"{planFile}\" ohne Benutzer.");

            string folder = Environment.GetEnvironmentVariable("UNTIS_MULTIUSER")
                ?? throw new IOException("Keine MultiUser-Datenbank (UNTIS_MULTIUSER ist nicht gesetzt).");
            archivePath = Path.Combine(folder, planFile[3..] + ".zip");
        }

        var files = new Dictionary<string, byte[]>(StringComparer.OrdinalIgnoreCase);
        using (ZipArchive zip = ZipFile.OpenRead(archivePath))
        {
            foreach (ZipArchiveEntry entry in zip.Entries.Where(entry => !entry.FullName.EndsWith('/')))
            {
                using var stream = entry.Open();
                using var buffer = new MemoryStream();
                stream.CopyTo(buffer);
                files[entry.FullName.Replace('\\', '/')] = buffer.ToArray();
            }
        }

        if (!files.ContainsKey(MasterTxt))
            throw new InvalidDataException($"\"{planFile}\" enthält keinen Plan ({MasterTxt} fehlt).");

        return new PlanArchive(planFile, files);
    }

    /// <summary>
    /// Der ZALVOTRO-Export: alle Dateien des Archivs außer master.xml in den Ordner von
    /// <paramref name="path"/>, zuletzt master.txt unter diesem Pfad, im Satz <c>Untis</c> mit dem
    /// Pfad der geöffneten Plandatei.
    /// </summary>
    public void WriteZalvotro(string path)
    {
        string directory = Path.GetDirectoryName(Path.GetFullPath(path))!;
        foreach (var (name, content) in _files)
        {
            if (name.Equals(MasterTxt, StringComparison.OrdinalIgnoreCase) || name.Equals(MasterXml, StringComparison.OrdinalIgnoreCase))
                continue;

            string target = Path.Combine(directory, name);
            Directory.CreateDirectory(Path.GetDirectoryName(target)!);
            File.WriteAllBytes(target, content);
        }

        File.WriteAllText(path, SetPlanFile(Encoding.UTF8.GetString(_files[MasterTxt])), new UTF8Encoding(false));
    }

    /// <summary>
    /// Der XML-Export: master.xml des Archivs unter <paramref name="path"/>.
    /// </summary>
    public void WriteXml(string path)
    {
        if (!_files.TryGetValue(MasterXml, out byte[]? content))
            throw new InvalidDataException($"\"{_planFile}\" enthält kein {MasterXml}.");

        File.WriteAllBytes(path, content);
    }

    /// <summary>
    /// Setzt im Satz <c>Untis</c> die zweite Zelle (Pfad der Untis-Datei) auf die geöffnete Plandatei.
    /// </summary>
    private string SetPlanFile(string master)
    {
        var lines = master.TrimStart('\uFEFF').Split('\n');
        for (int i = 0; i < lines.Length; i++)
        {
            List<string> cells = SplitCells(lines[i].TrimEnd('\r'));
            if (cells[0].Trim().Trim('"') != "Untis")
                continue;

            while (cells.Count < 3)
                cells.Add("");
            cells[2] = $"\"{_planFile}\"";
            lines[i] = string.Join(';', cells);
        }

        return string.Join('\n', lines);
    }

    /// <summary>
    /// Teilt eine Zeile an <c>;</c> außerhalb von Anführungszeichen; die Zellen bleiben roh.
    /// </summary>
    private static List<string> SplitCells(string line)
    {
        var cells = new List<string>();
        var cell = new StringBuilder();
        bool quoted = false;
        foreach (char c in line)
        {
            if (c == '"')
                quoted = !quoted;
            if (c == ';' && !quoted)
            {
                cells.Add(cell.ToString());
                cell.Clear();
                continue;
            }

            cell.Append(c);
        }

        cells.Add(cell.ToString());
        return cells;
    }
}
