/*
 * Exports, imports and support tasks for the school timetable data, each run as its own method on
 * demand. The instance methods draw on injected settings, lookup tables and mappings and write GPU
 * or tab-separated files for the timetable and school-administration programs. The static methods
 * need nothing injected: a GPU import into an existing plan, a remote-support launcher and a
 * placeholder helper. One method packs settings, user data, the timetable file and version
 * information into a zip archive for support, then opens its folder.
 */
using System.Diagnostics;
using System.Diagnostics.CodeAnalysis;
using System.Globalization;
using System.IO.Compression;
using System.Text;
using System.Text.Json;
using Microsoft.Extensions.Options;
using ZALVOTRO.Contracts.ComponentModel.MVVM.Services;
using ZALVOTRO.Extensions.Settings;
using ZALVOTRO.Extensions.Storage;
using ZALVOTRO.School.Untis;
using ZALVOTRO.School.Untis.Collections;
using ZALVOTRO.Text.CSV;
using ZALVOTRO.UI.Contracts.Services;
using ZALVOTRO.UntisTool.Models;
using ZALVOTRO.UntisTool.Services;

namespace ZALVOTRO.UntisTool.Modul.Support.Services;

public sealed class SupportService
{
    /// <summary>
    /// Cached and reused for every support info file, so the JSON is written indented and readable.
    /// </summary>
    static readonly JsonSerializerOptions s_jsonSerializerOptions = new() { WriteIndented = true };
    private readonly ISetting<CSVFileSettings> exportSettings;
    private readonly ISetting<UntisSettings> untisSettings;
    private readonly MappingService mappingService;
    private readonly IOptions<AppSettings> appSettings;
    private readonly LookupService lookUpService;
    private readonly IWebWindowService webWindowService;
    private readonly StorageService storageService;
    private readonly IApplicationInfoService applicationInfoService;
    public const string TeamViewerDownloadUrl = "https://get.teamviewer.com/examplesupport";

    public SupportService(ISetting<CSVFileSettings> exportSettings, ISetting<UntisSettings> untisSettings,
        MappingService mappingService, IOptions<AppSettings> appSettings, LookupService lookUpService,
        IWebWindowService webWindowService, StorageService storageService, IApplicationInfoService applicationInfoService)
    {
        this.exportSettings = exportSettings;
        this.untisSettings = untisSettings;
        this.mappingService = mappingService;
        this.appSettings = appSettings;
        this.lookUpService = lookUpService;
        this.webWindowService = webWindowService;
        this.storageService = storageService;
        this.applicationInfoService = applicationInfoService;
    }

    public void ChangeLogExecute()
    {
        this.webWindowService.Show("ChangeLog", new Uri("https://www.vendor.example/wp-content/uploads/put365_changelog.html"));
    }

    /// <summary>
    /// Only the code "GPU014" is handled; any other code passes the checks and then does nothing.
    /// </summary>
    public static void ImportGPU(Stundenplan stundenplan, string gpu, string gpuPath)
    {
        ArgumentNullException.ThrowIfNull(stundenplan);

        ArgumentException.ThrowIfNullOrEmpty(gpu);
        ArgumentException.ThrowIfNullOrEmpty(gpuPath);

        // The plan must be active and have a period before anything is read into it; otherwise
        // this throws InvalidOperationException.
        if (!stundenplan.IsActive)
        {
            throw new InvalidOperationException("Kein Plan aktiv!");
        }

        if (stundenplan.Periode == null)
        {
            throw new InvalidOperationException("Keine Periode!");
        }

        switch (gpu)
        {
            case "GPU014":
                stundenplan.UpdateGPU014(gpuPath, Encoding.UTF8);
                break;
        }
    }

    public void ExportDistanzräume(string filePath)
    {
        ArgumentNullException.ThrowIfNull(filePath);

        // A throwaway plan and a period with an empty name are built only to serve as the key for
        // the per-period name and statistics values of the new rooms.
        Stundenplan stundenplan = new Stundenplan();
        Periode schilddummy = new Periode(stundenplan, "");

        RaumCollection raumCollection = new RaumCollection(stundenplan);

        foreach (var mapping in this.mappingService.GetKlassenMappings())
        {
            // Classes marked as ignored, or with no linked timetable element, get no distance
            // room.
            if (mapping.IsIgnoredUntStat || mapping.UntisElement == null)
            {
                continue;
            }
            // For example, a class mapping named "5a" with no long name becomes room "D-5a" with
            // the long name "Distanzraum für 5a".
            Raum newRoom = new Raum(stundenplan, string.Concat("D-", mapping.Name));
            string langName = string.IsNullOrWhiteSpace(mapping.Langname) ? mapping.Name : mapping.Langname.ToString();
            newRoom.Langname[schilddummy] = string.Concat("Distanzraum für ", langName);
            newRoom.StatistikKennzeichen[schilddummy] = new Statistikkennzeichen("X");
            raumCollection.Add(newRoom);
        }

        raumCollection.Export(filePath, schilddummy, this.exportSettings.Value, null);
    }

    public void ExportNRWGPU(string gpu, string gpuPath)
    {
        ArgumentException.ThrowIfNullOrEmpty(gpu);
        ArgumentException.ThrowIfNullOrEmpty(gpuPath);

        // Each code selects one lookup table to export; unknown codes write no file.
        switch (gpu)
        {
            case "GPU012":
                this.lookUpService.AbsenzgründeZALVOTRO.Export(gpuPath, this.exportSettings.Value, null);
                break;
            case "GPU018":
                this.lookUpService.FerienNRW.Export(gpuPath, this.exportSettings.Value, null);
                break;
            case "GPU021":
                this.lookUpService.AnrechnungsgründeNRW.Export(gpuPath, this.exportSettings.Value, null);
                break;
        }
    }

    public void ExportSchildFächer(string untisDirectory)
    {
        ArgumentException.ThrowIfNullOrEmpty(untisDirectory);
        string fachExportFile = Path.Combine(untisDirectory, "schildnrw_fach.txt");
        string fachExportFileBak = Path.Combine(untisDirectory, "schildnrw_fach.bak");
        // An existing export is renamed to .bak first, replacing any older backup, so one earlier
        // version is always kept.
        if (File.Exists(fachExportFile))
        {
            File.Move(fachExportFile, fachExportFileBak, true);
        }
        // Written as Latin-1, tab-separated text with a header row; only subjects whose flag is
        // "1" are included, sorted by subject code.
        using (var streamWriter = new StreamWriter(fachExportFile, false, Encoding.Latin1))
        {
            streamWriter.WriteLine("Schulform\tFach\tBezeichnung");
            foreach (var fach in this.lookUpService.ZulässigeFächer.Where(f => f.Flag == "1").OrderBy(f => f.Fach))
            {
                streamWriter.WriteLine($"{fach.Schulform}\t{fach.Fach}\t{fach.Bezeichnung}");
            }
        }
        string kursartExportFile = Path.Combine(untisDirectory, "schildnrw_kursart.txt");
        string kursartExportFileBak = Path.Combine(untisDirectory, "schildnrw_kursart.bak");
        if (File.Exists(kursartExportFile))
        {
            File.Move(kursartExportFile, kursartExportFileBak, true);
        }
        using (var streamWriter = new StreamWriter(kursartExportFile, false, Encoding.Latin1))
        {
            streamWriter.WriteLine("SF\tFSP\tBG\tKursart\tKurzart2\tBezeichnung\tJgBereich\tFlag\tgeaendert");
            var sortedkursarten = this.lookUpService.ZulässigeKursarten.Where(f => f.Flag == "1").OrderBy(f => f.Kurzart2);
            var culture = new CultureInfo("de-DE");
            foreach (var kursart in sortedkursarten)
            {
                string SF = kursart.SF;
                // Empty optional columns get asterisk placeholders of a fixed width, for example
                // FSP and BG become "**" and Kurzart2 becomes "*****".
                string FSP = FillIfEmpty(kursart.FSP, 2);
                string BG = FillIfEmpty(kursart.BG, 2);
                string Kursart = kursart.Kursart;
                string Kurzart2 = FillIfEmpty(kursart.Kurzart2, 5);
                string Bezeichnung = FillIfEmpty(kursart.Bezeichnung, 120);
                // The year-range column is left empty unless the value exists and is greater than
                // zero.
                string JgBereich = kursart.SGLBereich is { } bereich and > 0
                    ? bereich.ToString(CultureInfo.InvariantCulture)
                    : string.Empty;
                string Flag = kursart.Flag;
                // The change date uses German month abbreviations; a missing date gives an empty
                // column.
                string Geändert = (kursart.Geaendert?.ToString("dd-MMM-yy", culture) ?? string.Empty);
                streamWriter.WriteLine($"{SF}\t{FSP}\t{BG}\t{Kursart}\t{Kurzart2}\t{Bezeichnung}\t{JgBereich}\t{Flag}\t{Geändert:dd-MMM-yy}");
            }
        }
    }

    [RequiresUnreferencedCode("Calls ZALVOTRO.Extensions.Storage.StorageService.Save(String)")]
    public void SupportDatenExecute(string untisFilePath, string supportPath)
    {
        // The paths come from the bound AppSettings; environment variables in them are expanded.
        static string GetConfigPath(string value)
        {
            return Environment.ExpandEnvironmentVariables(value);
        }
        ArgumentNullException.ThrowIfNull(supportPath);
        // The temp directory is created if needed because it is packed as a whole into the archive
        // below.
        string tempPath = GetConfigPath(this.appSettings.Value.TempDir);
        if (!Directory.Exists(tempPath))
        {
            Directory.CreateDirectory(tempPath);
        }
        string savePath = GetConfigPath(this.appSettings.Value.UserDataFile);
        string userDataPath = Path.GetDirectoryName(savePath)!;
        if (!Directory.Exists(userDataPath))
        {
            Directory.CreateDirectory(userDataPath);
        }
        // The current user data is saved first so the archive holds its latest state.
        this.storageService.Save(savePath);
        // Zur Untis-Version
        string programPath = Environment.ExpandEnvironmentVariables(this.untisSettings.Value.Program);
        // App version with the suffix " 365" and the product version read from the timetable
        // program's executable, written to the TEMP folder and added to the archive below.
        var notNullJsonProperties = new
        {
            App = this.applicationInfoService.Version.ToString() + " 365",
            Untis = FileVersionInfo.GetVersionInfo(programPath).ProductVersion!
        };
        string jsonFilePath = Path.Combine(Environment.GetEnvironmentVariable("TEMP")!, "ZALVOTRO-Untis-Tool-Info.json");
        string jsonString = JsonSerializer.Serialize(notNullJsonProperties, SupportService.s_jsonSerializerOptions);
        File.WriteAllText(jsonFilePath, jsonString, Encoding.UTF8);
        // An existing archive is deleted first, because ZipFile.CreateFromDirectory fails when the
        // target file already exists.
        if (File.Exists(supportPath))
        {
            File.Delete(supportPath);
        }
        // The temp directory is included with its folder name as the top level entry.
        ZipFile.CreateFromDirectory(tempPath, supportPath, CompressionLevel.Optimal, true);
        if (!File.Exists(supportPath))
        {
            return;
        }
        using (var archive = ZipFile.Open(supportPath, ZipArchiveMode.Update))
        {
            // Each of these files is added only if it exists, under its bare file name at the
            // archive root, so a missing settings file or an empty timetable path is simply
            // skipped.
            foreach (string item in (IEnumerable<string>)[
                savePath, // Für schwere Probleme, wenn die Programmeinstellungen komplett resetted werden müssen oder das Programm gar nicht mehr startet
                GetConfigPath(this.appSettings.Value.UserSettingsFile),
                Path.Combine(AppContext.BaseDirectory, "appsettings.default.json"),
                Path.Combine(AppContext.BaseDirectory, "appsettings.json"),
                untisFilePath,
                jsonFilePath
                ])
            {
                if (File.Exists(item))
                {
                    var fileInfo = new FileInfo(item);
                    archive.CreateEntryFromFile(fileInfo.FullName, fileInfo.Name);
                }
            }
        }
        // Opens the folder that holds the archive so the user can pass it on.
        Process.Start("explorer.exe", Path.GetDirectoryName(supportPath)!);
    }

    public static string TeamViewerPath => Path.Combine(AppContext.BaseDirectory, "TeamViewerQS.exe");

    /// <summary>
    /// Returns false when the support executable is not next to the application; otherwise starts
    /// it and returns true.
    /// </summary>
    public static bool TeamViewer()
    {
        string tvPath = TeamViewerPath;
        if (!File.Exists(tvPath))
        {
            return false;
        }
        Process.Start(tvPath);
        return true;
    }

    /// <summary>
    /// Null, empty or whitespace-only input becomes length asterisks, e.g. FillIfEmpty(" ", 2)
    /// gives "**"; any other text is returned unchanged.
    /// </summary>
    internal static string FillIfEmpty(string toFill, int length)
    {
        if (!string.IsNullOrWhiteSpace(toFill))
        {
            return toFill;
        }
        return new string('*', length);
    }
}
