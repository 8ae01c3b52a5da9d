using System.IO.Compression;

namespace ZALVOTRO.Tests.Start;

/// <summary>
/// Plandateien für den Untis-Ersatz (stubs/Untis): Zip-Archive des Beispielordners
/// tests/data/untis, im Test gebaut, in einem eigenen temporären Ordner.
/// </summary>
internal sealed class UntisPlanFiles : IDisposable
{
    public static readonly string SampleDir = Path.Combine(AppContext.BaseDirectory, "data", "untis");

    /// <summary>
    /// Der Untis-Ersatz; das Testprojekt verweist auf stubs/Untis und kopiert ihn in seine Ausgabe.
    /// </summary>
    public static readonly string Program = Path.Combine(AppContext.BaseDirectory, OperatingSystem.IsWindows() ? "Untis.exe" : "Untis");

    public string Folder { get; } = Directory.CreateDirectory(Path.Combine(Path.GetTempPath(), "untis-start-" + Guid.NewGuid().ToString("N"))).FullName;

    /// <summary>
    /// Packt den Beispielordner (nach <paramref name="edit"/> an einer Kopie) als Plandatei.
    /// </summary>
    public string CreatePlan(string fileName = "Gymnasium Musterstadt 2024-25.zip", Action<string>? edit = null)
    {
        string source = SampleDir;
        if (edit is not null)
        {
            source = Path.Combine(Folder, Guid.NewGuid().ToString("N"));
            foreach (string file in Directory.GetFiles(SampleDir, "*", SearchOption.AllDirectories))
            {
                string copy = Path.Combine(source, Path.GetRelativePath(SampleDir, file));
                Directory.CreateDirectory(Path.GetDirectoryName(copy)!);
                File.Copy(file, copy);
            }
            edit(source);
        }

        string path = Path.Combine(Folder, fileName);
        ZipFile.CreateFromDirectory(source, path);
        return path;
    }

    public void Dispose() => Directory.Delete(Folder, recursive: true);
}
