using System.Globalization;
using System.Runtime.ExceptionServices;
using System.Text;
using System.Xml.Serialization;
using Microsoft.Extensions.Logging;
using ZALVOTRO.Core;
using ZALVOTRO.School.Untis.Abstraction;
using ZALVOTRO.School.Untis.Collections;
using ZALVOTRO.School.Untis.Events;
using ZALVOTRO.School.Untis.Importing;
using ZALVOTRO.School.Untis.XML;
using ZALVOTRO.Text.CSV;

namespace ZALVOTRO.School.Untis;

/// <summary>
/// Der Untis-Stundenplan: Kopfdaten, Stammdaten, Unterrichte je Periode, Vertretungen, Absenzen
/// und die daraus abgeleiteten gehaltenen und verplanten Stunden.
/// </summary>
/// <remarks>
/// Gefüllt wird er durch <see cref="Import"/> aus einem Exportordner, den
/// <see cref="UntisProgram"/> schreibt (master.txt, master.xml und die GPU-Dateien; Aufbau in
/// ZALVOTRO.School/IMPORT.md).
/// </remarks>
public class Stundenplan
{
    /// <summary>
    /// Zeichen, die beim Import von jeder Zelle abgeschnitten werden.
    /// </summary>
    public static readonly char[] TrimChars = [' ', '\t', '"'];

    /// <summary>
    /// Schlüssel für Unterrichte ohne Nummer; zählt von -1 abwärts.
    /// </summary>
    internal int _unterrichtszähler = -1;

    private UntisImportOptions _importOptions = UntisImportOptions.Default;
    private readonly List<UntisImportIssue> _importIssues = [];
    private Periode? _periode;
    private bool _isActive;

    public Stundenplan()
    {
        Reset();
    }

    #region Ereignisse

    /// <summary>
    /// Wird ausgelöst, wenn der Plan aktiviert oder deaktiviert wird.
    /// </summary>
    public event EventHandler<PlanIsActiveChangedEventArgs>? IsActiveChanged;

    /// <summary>
    /// Wird ausgelöst, wenn die gewählte Periode wechselt.
    /// </summary>
    public event EventHandler<PlanPeriodeChangedEventArgs>? PeriodeChanged;

    /// <summary>
    /// Wird ausgelöst, wenn alle Dateien eines Imports gelesen sind und die abgeleiteten
    /// Nachschlagelisten (<see cref="GehalteneStunden"/>, <see cref="VerplanteStunden"/>) stehen.
    /// Die Elemente melden sich beim Einlesen an; nach dem Auslösen werden alle Anmeldungen
    /// verworfen, sodass jede nur einmal gerufen wird.
    /// </summary>
    public event EventHandler<PlanEventArgs>? Loaded;

    #endregion

    #region Zustand

    /// <summary>
    /// Ob ein vollständig importierter Plan freigegeben ist.
    /// </summary>
    public bool IsActive
    {
        get => _isActive;
        private set
        {
            if (_isActive == value)
                return;
            _isActive = value;
            IsActiveChanged?.Invoke(this, new PlanIsActiveChangedEventArgs(value, this));
        }
    }

    /// <summary>
    /// Der Import ist mit Fehlern beendet und wartet auf <see cref="Activate"/> oder
    /// <see cref="Discard"/>.
    /// </summary>
    public bool IsImportPending { get; private set; }

    /// <summary>
    /// Die beim letzten Import gesammelten Fehler (Modus <see cref="UntisImportErrorMode.Collect"/>).
    /// </summary>
    public IReadOnlyList<UntisImportIssue> ImportIssues => _importIssues;

    /// <summary>
    /// Die gewählte Periode.
    /// </summary>
    public Periode? Periode
    {
        get => _periode;
        set
        {
            if (ReferenceEquals(_periode, value))
                return;
            var old = _periode;
            _periode = value;
            PeriodeChanged?.Invoke(this, new PlanPeriodeChangedEventArgs(old!, value!, this));
        }
    }

    #endregion

    #region Kopfdaten

    /// <summary>
    /// Die Untis-Datei, aus der der Export stammt.
    /// </summary>
    public string FileName { get; private set; } = "";

    public Version? UntisVersion { get; private set; }

    public string Schulname { get; private set; } = "";

    public int? Schulnummer { get; private set; }

    /// <summary>
    /// Die Schulform, z. B. "GY", "GE", "BK".
    /// </summary>
    public string Schultyp { get; private set; } = "";

    public string Header1 { get; private set; } = "";

    public string Header2 { get; private set; } = "";

    public Range<DateOnly> Schuljahr { get; private set; }

    public int Wochenperiodizität { get; private set; }

    /// <summary>
    /// Ob das Zeitraster mit einer 0. Stunde beginnt; die Stundennummern der Dateien sind dann
    /// um eins verschoben.
    /// </summary>
    public bool NullteStunde { get; private set; }

    /// <summary>
    /// Die Einstellungen, mit denen die GPU-Dateien gelesen werden.
    /// </summary>
    public CSVFileSettings GPUImportSettings { get; set; } = CreateGPUSettings(Encoding.UTF8);

    #endregion

    #region Sammlungen

    public PeriodenCollection Perioden { get; private set; } = null!;
    public LehrerCollection Lehrer { get; private set; } = null!;
    public KlassenCollection Klassen { get; private set; } = null!;
    public RaumCollection Räume { get; private set; } = null!;
    public FachCollection Fächer { get; private set; } = null!;
    public FachGruppenCollection Fachgruppen { get; private set; } = null!;
    public AbteilungsCollection Abteilungen { get; private set; } = null!;
    public StudentenCollection Studenten { get; private set; } = null!;
    public AbsenzgründeCollection Absenzgründe { get; private set; } = null!;
    public AbsenzCollection Absenzen { get; private set; } = null!;
    public AnrechnungsgründeCollection Anrechnungsgründe { get; private set; } = null!;
    public AnrechnungenCollection Anrechnungen { get; private set; } = null!;
    public FerienCollection Ferien { get; private set; } = null!;
    public KlausurenCollection Klausuren { get; private set; } = null!;
    public VertretungenCollection Vertretungen { get; private set; } = null!;
    public UnterrichtsgruppenCollection UnterrichtsGruppen { get; private set; } = null!;
    public NamedGlobalUntisElementCollection<Schülergruppe> Schülergruppen { get; private set; } = null!;
    public NamedGlobalUntisElementCollection<Beschreibung> Beschreibungen { get; private set; } = null!;
    public NamedGlobalUntisElementCollection<Gang> Gänge { get; private set; } = null!;
    public VeranstaltungsCollection Veranstaltungen { get; private set; } = null!;
    public ZeitrasterCollection Zeitraster { get; private set; } = null!;
    public StundenFreiCollection StundenFrei { get; private set; } = null!;

    /// <summary>
    /// Die gehaltenen Stunden (GPP002) nach Datum und Stunde.
    /// </summary>
    public ILookup<DateAndHour, GehalteneStunde> GehalteneStunden { get; private set; } = null!;

    /// <summary>
    /// Die laut Stundenplan an den Schultagen verplanten Stunden nach Datum und Stunde.
    /// </summary>
    public ILookup<DateAndHour, VerplanteStunde> VerplanteStunden { get; private set; } = null!;

    #endregion

    #region Periodenzugriff

    /// <summary>
    /// Gibt die Periode zurück, in der <paramref name="date"/> liegt; wirft, wenn keine passt.
    /// </summary>
    public Periode FindPeriode(DateOnly date) => Perioden.Find(date);

    /// <summary>
    /// Gibt die am Monatsersten gültige Periode zurück, sonst die erste, die im Monat beginnt.
    /// </summary>
    public Periode? GetPeriode(MonthYear monthYear)
    {
        DateOnly first = monthYear.FirstDate;
        DateOnly last = monthYear.LastDate;
        return Perioden.FindOrDefault(first)
            ?? Perioden.FirstOrDefault(periode => periode.Date.Start >= first && periode.Date.Start <= last);
    }

    /// <summary>
    /// Gibt die Uhrzeit einer Stunde laut Zeitraster zurück (ohne Zeitraster das erste des Plans).
    /// Mit 0. Stunde ist Stunde 0 der erste Eintrag des Tages, sonst Stunde 1. Eine Stunde, die
    /// das Zeitraster nicht kennt, ergibt 00:00–00:00.
    /// </summary>
    public Range<TimeOnly> StundeToTime(DateAndHour position, Zeitraster? zeitraster)
    {
        var tag = (zeitraster ?? Zeitraster.FirstOrDefault())?.GetDay(position.Date.DayOfWeek);
        int index = NullteStunde ? position.Hour : position.Hour - 1;
        if (tag is null || index < 0 || index >= tag.Stunden.Count || tag.Stunden[index].Type == ZeitrasterStundenType.Empty)
            return new(TimeOnly.MinValue, TimeOnly.MinValue);
        return tag.Stunden[index].Time;
    }

    #endregion

    #region Import

    /// <summary>
    /// Liest einen Exportordner ein: master.xml (Kopfdaten, Zeitraster, Zeitraster der Klassen,
    /// Lage der Stunden), master.txt (Perioden, eigene Satzarten und die GPU-Dateien in ihrer
    /// Reihenfolge), baut die Nachschlagelisten und löst <see cref="Loaded"/> aus. Ohne Fehler
    /// ist der Plan danach aktiv; mit gesammelten Fehlern wartet er auf
    /// <see cref="Activate"/> oder <see cref="Discard"/>.
    /// </summary>
    public void Import(string directory, string masterFileName, UntisImportOptions? options = null)
    {
        ArgumentException.ThrowIfNullOrWhiteSpace(directory);
        ArgumentException.ThrowIfNullOrWhiteSpace(masterFileName);

        IsActive = false;
        IsImportPending = false;
        Periode = null;
        Reset();
        _importOptions = options ?? UntisImportOptions.Default;

        string masterPath = Path.Combine(directory, masterFileName);
        string xmlPath = Path.ChangeExtension(masterPath, "xml");
        try
        {
            UntisXmlDocument? xml = File.Exists(xmlPath) ? ReadXml(xmlPath) : null;
            if (xml?.general is { } general)
                ApplyGeneralSettings(general);
            if (xml?.timeperiods is { } timeperiods)
                ImportZeitraster(timeperiods, xmlPath);

            ImportMaster(directory, masterPath);

            if (xml is not null)
                ApplyXml(xml, xmlPath);

            BuildLookups();
            RaiseLoaded();
        }
        finally
        {
            // Einzelne Dateien, die später nachgelesen werden (GPU014, GPU015), melden ihre
            // Fehler wieder als Ausnahme.
            _importOptions = UntisImportOptions.Default;
        }

        if (_importIssues.Count == 0)
            Activate();
        else
            IsImportPending = true;
    }

    /// <summary>
    /// Gibt einen (auch fehlerhaft) importierten Plan frei und wählt die Periode von heute
    /// (oder die nächstgelegene).
    /// </summary>
    public void Activate()
    {
        IsImportPending = false;
        Periode ??= Perioden.FindNearest(DateOnly.FromDateTime(DateTime.Today));
        IsActive = true;
    }

    /// <summary>
    /// Verwirft den Plan samt Importfehlern.
    /// </summary>
    public void Discard()
    {
        IsActive = false;
        IsImportPending = false;
        Periode = null;
        Reset();
    }

    /// <summary>
    /// Meldet einen fehlerhaften Datensatz: protokolliert ihn, wirft im Modus
    /// <see cref="UntisImportErrorMode.Throw"/> eine <see cref="UntisImportException"/> und
    /// sammelt ihn sonst (bis <see cref="UntisImportOptions.MaxErrors"/>). Mit
    /// <paramref name="rethrow"/> wird danach die ursprüngliche Ausnahme weitergeworfen.
    /// </summary>
    internal void ReportImportError(Exception exception, string? fileName, string? recordType,
        int? lineNumber, string? rawLine, string? key, bool rethrow)
    {
        ArgumentNullException.ThrowIfNull(exception);

        var issue = new UntisImportIssue
        {
            Severity = UntisImportSeverity.Error,
            FileName = fileName,
            LineNumber = lineNumber,
            RecordType = recordType,
            Key = key,
            Message = exception.Message,
            RawLine = rawLine,
        };

        _importOptions.Logger?.LogWarning(exception, "Untis-Import: {Issue}", issue.ToString());

        if (_importOptions.ErrorMode == UntisImportErrorMode.Throw)
            throw new UntisImportException(issue, exception);

        if (_importIssues.Count < _importOptions.MaxErrors)
            _importIssues.Add(issue);

        if (rethrow)
            ExceptionDispatchInfo.Throw(exception);
    }

    private static CSVFileSettings CreateGPUSettings(Encoding encoding) => new()
    {
        Encoding = encoding,
        LineSettings = new CSVLineSettings { Delimiter = ';', QuoteChar = '"' },
    };

    /// <summary>
    /// Legt alle Sammlungen neu an und setzt die Kopfdaten zurück.
    /// </summary>
    private void Reset()
    {
        _importIssues.Clear();
        _unterrichtszähler = -1;

        FileName = "";
        UntisVersion = null;
        Schulname = "";
        Schulnummer = null;
        Schultyp = "";
        Header1 = "";
        Header2 = "";
        Schuljahr = default;
        Wochenperiodizität = 0;
        NullteStunde = false;

        Perioden = [];
        Lehrer = new(this);
        Klassen = new(this);
        Räume = new(this);
        Fächer = new(this);
        Fachgruppen = new(this);
        Abteilungen = new(this);
        Studenten = new(this);
        Absenzgründe = new(this);
        Absenzen = new(this);
        Anrechnungsgründe = new(this);
        Anrechnungen = new(this);
        Ferien = new(this);
        Klausuren = new(this);
        Vertretungen = new(this);
        UnterrichtsGruppen = new(this);
        Schülergruppen = new(this);
        Beschreibungen = new(this);
        Gänge = new(this);
        Veranstaltungen = new(this);
        Zeitraster = new(this);
        StundenFrei = new(this);
        _gehalteneStunden = new(this);
        GehalteneStunden = Enumerable.Empty<GehalteneStunde>().ToLookup(stunde => stunde.Position);
        VerplanteStunden = Enumerable.Empty<VerplanteStunde>().ToLookup(stunde => stunde.Position);
    }

    private GehalteneStundenListe _gehalteneStunden = null!;

    /// <summary>
    /// Die Zeilen der GPP002 in Dateireihenfolge.
    /// </summary>
    private sealed class GehalteneStundenListe(Stundenplan plan) : CustomUntisElementCollection<GehalteneStunde>(plan);

    private void RaiseLoaded()
    {
        var loaded = Loaded;
        Loaded = null;
        loaded?.Invoke(this, new PlanEventArgs(this));
    }

    private UntisXmlDocument? ReadXml(string xmlPath)
    {
        try
        {
            using var stream = File.OpenRead(xmlPath);
            return (UntisXmlDocument?)new XmlSerializer(typeof(UntisXmlDocument)).Deserialize(stream);
        }
        catch (Exception ex) when (ex is not UntisImportException and not OutOfMemoryException)
        {
            ReportImportError(ex.InnerException ?? ex, xmlPath, "document", null, null, null, rethrow: false);
            return null;
        }
    }

    private void ApplyGeneralSettings(XmlGeneralSettings general)
    {
        Schulname = general.schoolname ?? "";
        Schulnummer = int.TryParse(general.schoolnumber, NumberStyles.Integer, CultureInfo.InvariantCulture, out var nummer) ? nummer : null;
        Schultyp = general.schooltype ?? "";
        Header1 = general.header1 ?? "";
        Header2 = general.header2 ?? "";
        Wochenperiodizität = general.week_periodicitySpecified ? general.week_periodicity : 0;
        var beginn = general.schoolyearbegindate.ToString(CultureInfo.InvariantCulture).ParseUntisDateOrNull();
        var ende = general.schoolyearenddate.ToString(CultureInfo.InvariantCulture).ParseUntisDateOrNull();
        if (beginn is not null && ende is not null)
            Schuljahr = new(beginn.Value, ende.Value);
    }

    /// <summary>
    /// Liest die master.txt Zeile für Zeile; jede Zeile ist ein Datensatz "Satzart;Zellen…".
    /// </summary>
    private void ImportMaster(string directory, string masterPath)
    {
        var lineSettings = GPUImportSettings.LineSettings;
        var buffer = new string[64];
        int lineNumber = 0;

        using var reader = new StreamReader(masterPath, Encoding.UTF8);
        while (reader.ReadLine() is string line)
        {
            lineNumber++;
            if (string.IsNullOrWhiteSpace(line) || line.StartsWith('#'))
                continue;

            Span<string> span = buffer;
            int count = line.AsSpan().ParseText(lineSettings.Delimiter, lineSettings.QuoteChar, span);
            var cells = span[..count];
            for (int i = 0; i < cells.Length; i++)
                cells[i] = cells[i].Trim(TrimChars);

            string satzart = cells[0];
            ReadOnlySpan<string> data = cells[1..];
            try
            {
                ImportMasterRecord(directory, satzart, data);
            }
            catch (Exception ex) when (ex is not UntisImportException and not OutOfMemoryException)
            {
                ReportImportError(ex, masterPath, satzart, lineNumber, line,
                    data.Length > 0 ? data[0] : null, rethrow: false);
            }
        }
    }

    private void ImportMasterRecord(string directory, string satzart, ReadOnlySpan<string> cells)
    {
        if (cells.Length == 0)
            throw new FormatException($"Satzart \"{satzart}\" ohne Daten.");

        switch (satzart)
        {
            case "Untis":
                UntisVersion = Version.TryParse(cells[0].Contains('.') ? cells[0] : cells[0] + ".0", out var version) ? version : null;
                FileName = cells.Length > 1 ? cells[1] : "";
                NullteStunde = cells.Length > 2 && cells[2] == "1";
                break;
            case "Periode":
                var periode = new Periode(this, cells[0]);
                periode.Import(cells);
                periode.ID = Perioden.Count + 1;
                Perioden.Add(periode);
                break;
            case "Beschreibung":
                Beschreibungen.FindOrCreate(cells[0]).Import(cells);
                break;
            case "Fachgruppe":
                Fachgruppen.FindOrCreate(cells[0]).Import(cells);
                break;
            case "Veranstaltung":
                // Wie in der VeranstaltungsCollection ist die Nummer in Zelle 1 der Schlüssel.
                Veranstaltungen.FindOrCreate(int.Parse(cells[1], NumberStyles.Integer, CultureInfo.InvariantCulture)).Import(cells);
                break;
            case "StundeFrei":
                var stundeFrei = new StundeFrei(this);
                stundeFrei.Import(cells);
                StundenFrei.Add(stundeFrei);
                break;
            case "Datei":
                ImportFile(Path.Combine(directory, cells[0]), cells.Length > 1 ? cells[1] : "");
                break;
            default:
                throw new FormatException($"Unbekannte Satzart \"{satzart}\".");
        }
    }

    /// <summary>
    /// Liest eine GPU-Datei in die Sammlung, die ihr Dateiname bestimmt. Periodische Dateien
    /// werden mit gesetzter <see cref="Periode"/> gelesen.
    /// </summary>
    private void ImportFile(string path, string periodenName)
    {
        if (!string.IsNullOrEmpty(periodenName))
            _periode = Perioden.Find(periode => periode.Name == periodenName)
                ?? throw new FormatException($"Unbekannte Periode \"{periodenName}\".");
        try
        {
            var settings = GPUImportSettings;
            switch (Path.GetFileName(path).ToUpperInvariant())
            {
                case "GPU002.TXT": RequirePeriode().Unterrichte.ImportGPU(path, settings); break;
                case "GPU003.TXT": RequirePeriode(); Klassen.ImportGPU(path, settings); break;
                case "GPU004.TXT": RequirePeriode(); Lehrer.ImportGPU(path, settings); break;
                case "GPU005.TXT": RequirePeriode(); Räume.ImportGPU(path, settings); break;
                case "GPU006.TXT": Fächer.ImportGPU(path, settings); break;
                case "GPU007.TXT": Abteilungen.ImportGPU(path, settings); break;
                // Lehrbefähigungen (die Datei laut [Table] der Klasse); sie hängen sich an ihre Lehrkraft.
                case "GPU008.TXT": RequirePeriode(); new LehrbefähigungsCollection(this).ImportGPU(path, settings); break;
                case "GPU009.TXT": RequirePeriode().Pausenaufsichten.ImportGPU(path, settings); break;
                case "GPU010.TXT": Studenten.ImportGPU(path, settings); break;
                case "GPU012.TXT": Absenzgründe.ImportGPU(path, settings); break;
                case "GPU013.TXT": Absenzen.ImportGPU(path, settings); break;
                case "GPU014.TXT": Vertretungen.ImportGPU(path, settings); break;
                case "GPU015.TXT": RequirePeriode(); ImportGPU015(path, settings); break;
                case "GPU017.TXT": Klausuren.ImportGPU(path, settings); break;
                case "GPU018.TXT": Ferien.ImportGPU(path, settings); break;
                case "GPU019.TXT": RequirePeriode().Unterrichtsfolgen.ImportGPU(path, settings); break;
                case "GPU020.TXT": Anrechnungen.ImportGPU(path, settings); break;
                case "GPU021.TXT": Anrechnungsgründe.ImportGPU(path, settings); break;
                case "GPU022.TXT": UnterrichtsGruppen.ImportGPU(path, settings); break;
                case "GPU023.TXT": Schülergruppen.ImportGPU(path, settings); break;
                case "GPP002.TXT": _gehalteneStunden.ImportGPU(path, settings); break;
                default: throw new FormatException($"Unbekannte Datei \"{Path.GetFileName(path)}\".");
            }
        }
        finally
        {
            _periode = null;
        }
    }

    private Periode RequirePeriode()
        => _periode ?? throw new FormatException("Periodische Datei ohne Periode.");

    /// <summary>
    /// Baut aus den Zeitrasterstunden (timeperiods) der master.xml die Zeitraster, je Raster und
    /// Tag ein Satz "Name;Tag;hh:mm-hh:mm;…" in Stundenfolge, wie ihn Zeitraster.Import liest.
    /// </summary>
    private void ImportZeitraster(XmlTimegridSlot[] slots, string xmlPath)
    {
        string[] tage = ["SO", "MO", "DI", "MI", "DO", "FR", "SA"];
        foreach (var tag in slots.GroupBy(slot => (Raster: slot.timegrid ?? "", slot.day)))
        {
            try
            {
                string[] cells = [tag.Key.Raster, tage[tag.Key.day % 7],
                    .. tag.OrderBy(slot => slot.period).Select(slot => $"{ToTime(slot.starttime)}-{ToTime(slot.endtime)}")];
                Zeitraster.FindOrCreate(tag.Key.Raster).Import(cells);
            }
            catch (Exception ex) when (ex is not UntisImportException and not OutOfMemoryException)
            {
                ReportImportError(ex, xmlPath, "timeperiod", null, null, tag.Key.Raster, rethrow: false);
            }
        }

        // 745 → "07:45"
        static string ToTime(int hhmm) => $"{hhmm / 100:00}:{hhmm % 100:00}";
    }

    /// <summary>
    /// Übernimmt aus der master.xml die Zeitraster der Klassen und die Lage der Stunden
    /// (lesson/times) als geplante Stunden der Unterrichtszeilen jeder Periode.
    /// </summary>
    private void ApplyXml(UntisXmlDocument xml, string xmlPath)
    {
        foreach (var xmlClass in xml.classes ?? [])
        {
            if (!string.IsNullOrEmpty(xmlClass.timegrid)
                && Klassen.TryGetValue(StripId(xmlClass.id), out var klasse)
                && Zeitraster.TryGetValue(xmlClass.timegrid, out var zeitraster))
                klasse.Zeitraster = zeitraster;
        }

        foreach (var lesson in xml.lessons ?? [])
        {
            try
            {
                AddGeplanteStunden(lesson);
            }
            catch (Exception ex) when (ex is not UntisImportException and not OutOfMemoryException)
            {
                ReportImportError(ex, xmlPath, "lesson", null, null, lesson.id, rethrow: false);
            }
        }
    }

    private void AddGeplanteStunden(XmlLesson lesson)
    {
        // "LS_1001" oder "LS_1001_2": die Ziffern nach "LS_" sind die Unterrichtsnummer.
        string id = StripId(lesson.id);
        int end = 0;
        while (end < id.Length && char.IsAsciiDigit(id[end]))
            end++;
        int nummer = int.Parse(id.AsSpan(0, end), NumberStyles.Integer, CultureInfo.InvariantCulture);

        string? lehrer = lesson.lesson_teacher?.id is { } tid ? StripId(tid) : null;
        string? fach = lesson.lesson_subject?.id is { } sid ? StripId(sid) : null;

        foreach (var periode in Perioden)
        {
            if (!periode.Unterrichte.TryGetValue(nummer, out var unterricht))
                continue;
            var zeile = unterricht.Rows.FirstOrDefault(row => row.Lehrer?.Name == lehrer && row.Fach?.Name == fach)
                ?? unterricht.Rows.FirstOrDefault();
            if (zeile is null)
                continue;
            foreach (var time in lesson.times ?? [])
            {
                int dauer = ToMinutes(time.assigned_endtime) - ToMinutes(time.assigned_starttime);
                var stunde = new GeplanteStunde(this, zeile, dauer)
                {
                    Position = new DayAndHour((DayOfWeek)(time.assigned_day % 7), time.assigned_period),
                };
                if (time.assigned_room?.id is { } rid)
                    stunde.Räume.Add(Räume.FindOrCreate(StripId(rid)));
                zeile.GeplanteStunden.Add(stunde);
            }
        }

        // 1345 → 13 * 60 + 45
        static int ToMinutes(int hhmm) => hhmm / 100 * 60 + hhmm % 100;
    }

    /// <summary>
    /// Untis-XML-Kennungen tragen ein Präfix ("TR_", "SU_", "CL_", "LS_"); dahinter steht der Name.
    /// </summary>
    private static string StripId(string id)
        => id.Length > 3 && id[2] == '_' ? id[3..] : id;

    /// <summary>
    /// Baut <see cref="GehalteneStunden"/>, <see cref="VerplanteStunden"/> und die verplanten
    /// Stunden jeder Lehrkraft: je Periode und unterrichtsfreiem Tag jede geplante Stunde, die an
    /// dem Tag gilt.
    /// </summary>
    private void BuildLookups()
    {
        GehalteneStunden = _gehalteneStunden.ToLookup(stunde => stunde.Position);

        var verplant = new List<VerplanteStunde>();
        foreach (var periode in Perioden)
        {
            var geplant = periode.Unterrichte
                .SelectMany(unterricht => unterricht.Rows)
                .SelectMany(zeile => zeile.GeplanteStunden)
                .ToList();
            if (geplant.Count == 0)
                continue;
            for (var datum = periode.Date.Start; datum <= periode.Date.End; datum = datum.AddDays(1))
            {
                if (Ferien.IsFrei(datum))
                    continue;
                foreach (var stunde in geplant)
                {
                    if (stunde.IsActive(datum))
                        verplant.Add(new VerplanteStunde(this, stunde, new DateAndHour(datum, stunde.Position.Hour)));
                }
            }
        }

        VerplanteStunden = verplant.ToLookup(stunde => stunde.Position);
        var jeLehrer = verplant.Where(stunde => stunde.Lehrer is not null).ToLookup(stunde => stunde.Lehrer!);
        foreach (var lehrer in Lehrer)
            lehrer.VerplanteStunden = jeLehrer[lehrer].ToLookup(stunde => stunde.Position);
    }

    #endregion

    #region GPU-Dateien außerhalb des Imports

    /// <summary>
    /// Liest Vertretungen (GPU014) in den aktiven Plan nach und löst danach
    /// <see cref="Loaded"/> für die neuen Vertretungen aus.
    /// </summary>
    public void UpdateGPU014(string path, Encoding encoding)
    {
        ArgumentException.ThrowIfNullOrEmpty(path);
        ArgumentNullException.ThrowIfNull(encoding);

        Vertretungen.ImportGPU(path, CreateGPUSettings(encoding));
        RaiseLoaded();
    }

    /// <summary>
    /// Liest die Kurswahlen (GPU015) der gewählten Periode in die Schüler.
    /// Zellen: 0 Schüler, 1 Unterrichtsnummer, 2 Fach, 4 Klasse, 5 Statistikkennzeichen,
    /// 9 Alternativunterrichte, 10 Alternativfächer, 12 Prioritäten (jeweils durch ~ getrennt).
    /// </summary>
    public void ImportGPU015(string path, CSVFileSettings settings)
    {
        ArgumentException.ThrowIfNullOrEmpty(path);
        ArgumentNullException.ThrowIfNull(settings);
        var periode = _periode ?? throw new InvalidOperationException("Der Stundenplan hat keine aktive Periode gesetzt!");

        var buffer = new string[64];
        int lineNumber = 0;
        using var reader = new StreamReader(path, settings.Encoding);
        while (reader.ReadLine() is string line)
        {
            lineNumber++;
            if (string.IsNullOrWhiteSpace(line))
                continue;

            Span<string> span = buffer;
            int count = line.AsSpan().ParseText(settings.LineSettings.Delimiter, settings.LineSettings.QuoteChar, span);
            var cells = span[..count];
            for (int i = 0; i < cells.Length; i++)
                cells[i] = cells[i].Trim(TrimChars);

            try
            {
                if (cells.Length < 6)
                    throw new FormatException($"Import Kurswahl: Zu wenig Elemente in der Zeile. Vorhanden: {cells.Length}, Benötigt: 6.");

                var student = Studenten.FindOrCreate(cells[0]);
                var kurswahl = new Kurswahl
                {
                    Student = student,
                    Unterricht = int.TryParse(cells[1], NumberStyles.Integer, CultureInfo.InvariantCulture, out var nummer)
                        ? periode.Unterrichte.FindOrCreateOrDefault(nummer) : null,
                    Fach = Fächer.FindOrCreateOrDefault(cells[2]),
                    Klasse = Klassen.FindOrCreateOrDefault(cells[4]),
                    Statistikkennzeichen = (Statistikkennzeichen)cells[5],
                };

                if (cells.Length > 12 && !string.IsNullOrEmpty(cells[9]))
                {
                    var nummern = cells[9].Split('~');
                    var fächer = cells[10].Split('~');
                    var prioritäten = cells[12].Split('~');
                    for (int i = 0; i < nummern.Length; i++)
                    {
                        var unterricht = periode.Unterrichte.FindOrCreate(int.Parse(nummern[i], NumberStyles.Integer, CultureInfo.InvariantCulture));
                        var fach = Fächer.FindOrCreate(fächer[i]);
                        kurswahl.AlternativKurse.Add(new AlternativKurs(unterricht, fach,
                            int.Parse(prioritäten[i], NumberStyles.Integer, CultureInfo.InvariantCulture)));
                    }
                }

                student.Kurswahlen[periode].Add(kurswahl);
            }
            catch (Exception ex) when (ex is not UntisImportException and not OutOfMemoryException)
            {
                ReportImportError(ex, path, nameof(Kurswahl), lineNumber, line, cells.Length > 0 ? cells[0] : null, rethrow: false);
            }
        }
    }

    /// <summary>
    /// Schreibt die Kurswahlen aller Schüler in der gewählten Periode als GPU015.
    /// </summary>
    public void ExportGPU015(string path, CSVFileSettings settings)
    {
        ArgumentException.ThrowIfNullOrEmpty(path);
        ArgumentNullException.ThrowIfNull(settings);
        var periode = _periode ?? throw new InvalidOperationException("Der Stundenplan hat keine aktive Periode gesetzt!");

        var lines = Studenten
            .OrderBy(student => student.Key)
            .SelectMany(student => student.Kurswahlen.TryGetValue(periode, out var kurswahlen) ? kurswahlen : [])
            .SelectMany(kurswahl => kurswahl.Export(settings.LineSettings));
        File.WriteAllLines(path, lines, settings.Encoding);
    }

    #endregion
}
