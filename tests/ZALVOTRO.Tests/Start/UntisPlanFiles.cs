using System.IO.Compression;
using ZALVOTRO.Tests.Host;

namespace ZALVOTRO.Tests.Start;

/// <summary>
/// Plandateien für den Untis-Ersatz (stubs/Untis): Zip-Archive des Beispielordners
/// tests/data/untis, im Test gebaut, in einem eigenen temporären Ordner.
/// </summary>
internal sealed class UntisPlanFiles : IDisposable
{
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
        string source = TestFiles.SampleDir;
        if (edit is not null)
        {
            source = TestFiles.CopySample(Path.Combine(Folder, Guid.NewGuid().ToString("N")));
            edit(source);
        }

        string path = Path.Combine(Folder, fileName);
        ZipFile.CreateFromDirectory(source, path);
        return path;
    }

    public void Dispose() => Directory.Delete(Folder, recursive: true);
}
