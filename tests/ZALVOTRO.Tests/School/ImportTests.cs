/*
 * Imports the sample Untis folder through Stundenplan.Import in Collect mode and checks the
 * header, collections, lessons, substitutions, holidays, period lookup, planned hours and the
 * order of Loaded and activation. Other tests copy the sample to a temp folder and change or break
 * one file to see how Collect, Throw, Activate and Discard handle the resulting issue. Further
 * tests write GPU015 and GPU002 files and read them back into an empty plan, and feed new
 * substitutions through UpdateGPU014. The constructor sets German culture, and Dispose restores
 * the culture captured when the instance was created and deletes the temp copies.
 */
using System.Globalization;
using System.Text;
using ZALVOTRO.Core;
using ZALVOTRO.School;
using ZALVOTRO.School.Untis;
using ZALVOTRO.School.Untis.Importing;
using ZALVOTRO.Tests.Host;
using ZALVOTRO.Text.CSV;

namespace ZALVOTRO.Tests.School;

/// <summary>
/// Importiert den Beispielordner tests/data/untis (Gymnasium, Schuljahr 2024/25, zwei Halbjahre)
/// über <see cref="Stundenplan.Import"/>, wie das Programm es tut.
/// </summary>
public sealed class ImportTests : IDisposable
{
    /// <summary>
    /// Captured at field initialisation, which runs before the constructor switches to de-DE, so
    /// Dispose can put the earlier culture back.
    /// </summary>
    private readonly CultureInfo _culture = CultureInfo.CurrentCulture;
    private readonly CultureInfo _uiCulture = CultureInfo.CurrentUICulture;
    private readonly List<string> _tempDirs = [];

    public ImportTests()
    {
        CultureInfo.CurrentCulture = CultureInfo.CurrentUICulture = new CultureInfo("de-DE");
    }

    public void Dispose()
    {
        CultureInfo.CurrentCulture = _culture;
        CultureInfo.CurrentUICulture = _uiCulture;
        foreach (var dir in _tempDirs)
            Directory.Delete(dir, recursive: true);
    }

    /// <summary>
    /// Defaults to the sample folder and Collect mode, so bad lines become entries in ImportIssues
    /// instead of exceptions.
    /// </summary>
    private static Stundenplan Load(string? directory = null, UntisImportOptions? options = null)
    {
        var plan = new Stundenplan();
        plan.Import(directory ?? TestFiles.SampleDir, UntisProgram.MasterFileName, options ?? new UntisImportOptions { ErrorMode = UntisImportErrorMode.Collect });
        return plan;
    }

    /// <summary>
    /// Kopiert den Beispielordner, damit ein Test einzelne Dateien ändern kann.
    /// </summary>
    private string CopySample()
    {
        // A new GUID-named folder per call; it is registered before copying so Dispose deletes it.
        string target = Path.Combine(Path.GetTempPath(), "untis-" + Guid.NewGuid().ToString("N"));
        _tempDirs.Add(target);
        return TestFiles.CopySample(target);
    }

    /// <summary>
    /// Semicolon, double quote and UTF-8, used for both export and re-import so a round trip reads
    /// what it wrote.
    /// </summary>
    private static CSVFileSettings GpuSettings() => new()
    {
        Encoding = Encoding.UTF8,
        LineSettings = new CSVLineSettings { Delimiter = ';', QuoteChar = '"' },
    };

    [Fact]
    public void Import_SampleFolder_FillsHeaderAndCollectionsAndActivates()
    {
        var plan = Load();

        // A clean import activates at once: active, nothing pending, no issues.
        Assert.True(plan.IsActive);
        Assert.False(plan.IsImportPending);
        Assert.Empty(plan.ImportIssues);

        Assert.Equal("Städtisches Gymnasium Musterstadt", plan.Schulname);
        Assert.Equal(166666, plan.Schulnummer);
        Assert.Equal("GY", plan.Schultyp);
        Assert.Equal(new Version(2024, 5), plan.UntisVersion);
        Assert.False(plan.NullteStunde);
        Assert.Equal(new Range<DateOnly>(new(2024, 8, 1), new(2025, 7, 31)), plan.Schuljahr);

        Assert.Equal(new[] { "P1", "P2" }, plan.Perioden.Select(p => p.Name));
        Assert.Same(plan.Perioden[0], plan.Perioden[1].MutterPeriode);
        Assert.Equal(4, plan.Lehrer.Count);
        Assert.Equal(4, plan.Klassen.Count);
        Assert.Equal(4, plan.Räume.Count);
        Assert.Equal(9, plan.Fächer.Count);
        Assert.Equal(6, plan.Studenten.Count);
        Assert.Equal(11, plan.Ferien.Count);
        Assert.Equal(3, plan.Absenzen.Count);
        Assert.Equal(3, plan.Anrechnungen.Count);
        Assert.Single(plan.Klausuren);
        Assert.Equal(4, plan.Vertretungen.Count);
        Assert.Single(plan.Veranstaltungen);
        Assert.Single(plan.StundenFrei);
        Assert.Equal(7, plan.Perioden[0].Unterrichte.Count);
        // GehalteneStunden is grouped, so SelectMany counts the single held hours: four in all.
        Assert.Equal(4, plan.GehalteneStunden.SelectMany(g => g).Count());
        Assert.Equal("Standard", Assert.Single(plan.Zeitraster).Name);
        Assert.Same(plan.Zeitraster["Standard"], plan.Klassen["5a"].Zeitraster);
    }

    [Fact]
    public void Import_Lesson_HasTeacherClassesSubjectAndValue()
    {
        var plan = Load();
        var p1 = plan.Perioden[0];

        // Unterrichte is indexed by lesson number, the same numbers Contains(7) and the GPU files
        // use.
        var deutsch = p1.Unterrichte[1];
        var zeile = Assert.Single(deutsch.Rows);
        Assert.Equal("MÜL", zeile.Lehrer?.Name);
        Assert.Equal("D", zeile.Fach?.Name);
        Assert.Equal(new[] { "5a" }, zeile.Klassen.Select(k => k.Name));
        Assert.Equal(4, deutsch.Wochenstunden);
        // Four planned hours, one for each of the four weekly hours.
        Assert.Equal(4, zeile.GeplanteStunden.Count);
        // The room of each planned hour comes from master.xml (assigned_room).
        Assert.All(zeile.GeplanteStunden, stunde => Assert.Same(plan.Räume["R101"], Assert.Single(stunde.Räume)));

        // Zwei Zeilen der GPU002 (5a und 5b) sind ein Unterricht mit einer Zeile.
        var sport = Assert.Single(p1.Unterrichte[4].Rows);
        Assert.Equal(new[] { "5a", "5b" }, sport.Klassen.Select(k => k.Name));

        // Die Lehrkraft ist in beiden Perioden aktiv, Lesson 7 gibt es nur in P1.
        Assert.True(plan.Lehrer["MÜL"].IsActive[plan.Perioden[1]]);
        Assert.False(plan.Perioden[1].Unterrichte.Contains(7));
    }

    [Fact]
    public void Import_FormulaValue_IsEvaluatedByMathematics()
    {
        var plan = Load();

        // GPU002 Zelle 35 "=0.75*2": kein Zahlwert, also über den Formelauswerter (ZALVOTRO.Mathematics).
        var unterricht = plan.Perioden[0].Unterrichte[6];
        // The formula value 0.75 times 2 evaluates to 1.5; both checks compare to six decimal
        // places.
        Assert.Equal(1.5, unterricht.Wert!.Value.Calculate(3), 6);
        Assert.Equal(1.5, Assert.Single(unterricht.Rows).Werteinheiten, 6);
    }

    [Theory]
    [InlineData(1, VertretungsTyp.Vertretung)]
    [InlineData(2, VertretungsTyp.Entfall)]
    [InlineData(3, VertretungsTyp.Raumvertretung)]
    // Die Vertreterin hat zur selben Stunde eigenen Unterricht: das erkennt nur, wer die
    // verplanten Stunden beim Loaded schon hat.
    [InlineData(4, VertretungsTyp.StattVertretung)]
    public void Import_Substitution_GetsItsType(int nummer, VertretungsTyp typ)
    {
        var plan = Load();

        // Vertretungen is keyed by substitution number, matching the theory's first argument.
        Assert.Equal(typ, plan.Vertretungen[nummer].Art);
    }

    [Fact]
    public void Import_Substitution_LinksLessonPlannedHourAndAbsence()
    {
        var plan = Load();
        var vertretung = plan.Vertretungen[1];

        Assert.Same(plan.Perioden[0].Unterrichte[2], vertretung.Unterricht);
        Assert.NotNull(vertretung.GeplanteStunde);
        Assert.Same(plan.Absenzen[1], vertretung.Absenz);
        // The substituted teacher SCH is absent at the substitution's position, which links it to
        // the absence.
        Assert.True(plan.Lehrer["SCH"].IsAbsent(vertretung.Position));
    }

    [Theory]
    [InlineData("2024-10-15", true, false)]   // Herbstferien
    [InlineData("2024-10-03", false, true)]   // Tag der Deutschen Einheit
    [InlineData("2024-10-07", false, false)]
    public void Import_Holidays(string datum, bool ferientag, bool feiertag)
    {
        var plan = Load();
        var date = DateOnly.Parse(datum, CultureInfo.InvariantCulture);

        Assert.Equal(ferientag, plan.Ferien.IsFerientag(date));
        Assert.Equal(feiertag, plan.Ferien.IsFeiertag(date));
    }

    [Fact]
    public void PeriodLookup_FindsPeriodForDateAndMonth()
    {
        var plan = Load();

        // FindPeriode throws for a date in no period, while GetPeriode returns null for a month in
        // no period.
        Assert.Equal("P1", plan.FindPeriode(new DateOnly(2024, 11, 4)).Name);
        Assert.Equal("P2", plan.FindPeriode(new DateOnly(2025, 3, 10)).Name);
        Assert.Equal("P2", plan.GetPeriode(new MonthYear(2025, 2))?.Name);
        Assert.Null(plan.GetPeriode(new MonthYear(2025, 9)));
        Assert.Throws<InvalidOperationException>(() => plan.FindPeriode(new DateOnly(2025, 9, 1)));
    }

    [Fact]
    public void VerplanteStunden_FollowTimetableHolidaysAndPeriods()
    {
        var plan = Load();
        var montag = new DateOnly(2024, 11, 4);

        // Six planned hours on that Monday across all groups.
        Assert.Equal(6, plan.VerplanteStunden.Count(g => g.Key.Date == montag));
        var erste = Assert.Single(plan.VerplanteStunden[new DateAndHour(montag, 1)]);
        Assert.Equal("MÜL", erste.Lehrer?.Name);
        Assert.Equal("D", erste.Fach?.Name);
        Assert.Single(plan.Lehrer["MÜL"].VerplanteStunden[new DateAndHour(montag, 2)]);

        // Herbstferien: nichts verplant.
        Assert.DoesNotContain(plan.VerplanteStunden, g => g.Key.Date == new DateOnly(2024, 10, 14));

        // Montag 4. Stunde: in P1 Biologie (BEC), in P2 Erdkunde (WAG).
        Assert.Equal("BEC", Assert.Single(plan.VerplanteStunden[new DateAndHour(montag, 4)]).Lehrer?.Name);
        Assert.Equal("WAG", Assert.Single(plan.VerplanteStunden[new DateAndHour(new DateOnly(2025, 3, 10), 4)]).Lehrer?.Name);
    }

    [Fact]
    public void Loaded_FiresAfterAllFilesAndLookupsBeforeActivation()
    {
        var plan = new Stundenplan();
        var seen = new List<string>();
        // Records the plan's state when Loaded fires: substitutions loaded, held and planned hours
        // filled, not yet active.
        plan.Loaded += (_, e) => seen.Add($"Loaded {e.Plan.Vertretungen.Count} {e.Plan.GehalteneStunden.Count > 0} {e.Plan.VerplanteStunden.Count > 0} {e.Plan.IsActive}");
        plan.IsActiveChanged += (_, e) => seen.Add($"IsActive {e.IsActive}");

        plan.Import(TestFiles.SampleDir, UntisProgram.MasterFileName, new UntisImportOptions { ErrorMode = UntisImportErrorMode.Collect });

        // Loaded must come before IsActiveChanged, and only once each.
        Assert.Equal(new[] { "Loaded 4 True True False", "IsActive True" }, seen);
    }

    [Fact]
    public void Klausur_TimeComesFromTimeGrid()
    {
        var plan = Load();

        // Mittwoch, 3. bis 4. Stunde laut Zeitraster "Standard".
        Assert.Equal(new Range<TimeOnly>(new(9, 45), new(11, 15)), Assert.Single(plan.Klausuren).Time);
    }

    [Theory]
    [InlineData("0", 1, 7, 55)]
    [InlineData("0", 0, 0, 0)]
    [InlineData("1", 0, 7, 55)]
    [InlineData("1", 1, 8, 40)]
    [InlineData("0", 9, 0, 0)]
    public void StundeToTime_ShiftsForZerothHour(string nullteStunde, int stunde, int hour, int minute)
    {
        string dir = CopySample();
        string master = Path.Combine(dir, UntisProgram.MasterFileName);
        // Replaces the zeroth-hour flag after the plan file name in the master file with the
        // theory's value.
        File.WriteAllText(master, File.ReadAllText(master).Replace(".untis;0", ".untis;" + nullteStunde));
        var plan = Load(dir);

        var zeit = plan.StundeToTime(new DateAndHour(new DateOnly(2024, 11, 4), stunde), null);

        // Without a zeroth hour, hour 1 starts at 7:55 and hours 0 and 9 give 00:00; with one,
        // hour 0 takes 7:55 and hour 1 moves to 8:40.
        Assert.Equal(new TimeOnly(hour, minute), zeit.Start);
    }

    [Fact]
    public void BadLine_Collect_IsCollectedAndWaitsForDecision()
    {
        string dir = CopySample();
        // A two-field teacher line is appended to P1's teacher file as its fifth line.
        File.AppendAllText(Path.Combine(dir, "P1", "GPU004.TXT"), "\"XYZ\";\"Zu kurz\"\r\n");

        var plan = Load(dir);

        // In Collect mode an issue leaves the import pending and the plan inactive until a
        // decision is made.
        Assert.True(plan.IsImportPending);
        Assert.False(plan.IsActive);
        var issue = Assert.Single(plan.ImportIssues);
        Assert.Equal(UntisImportSeverity.Error, issue.Severity);
        Assert.EndsWith("GPU004.TXT", issue.FileName);
        Assert.Equal(5, issue.LineNumber);
        Assert.Equal("Lehrer", issue.RecordType);
        Assert.Equal("XYZ", issue.Key);
        Assert.Equal("\"XYZ\";\"Zu kurz\"", issue.RawLine);
        // ToString puts severity, file, line, record type and key before the message.
        Assert.StartsWith("Fehler: GPU004.TXT, Zeile 5, Lehrer 'XYZ': ", issue.ToString());
        // Der Rest ist gelesen, der fehlerhafte Lehrer nicht angelegt.
        Assert.Equal(4, plan.Lehrer.Count);
        Assert.False(plan.Lehrer.Contains("XYZ"));

        // Activate accepts the import despite the issue, clears the pending state and selects a
        // period.
        plan.Activate();
        Assert.True(plan.IsActive);
        Assert.False(plan.IsImportPending);
        Assert.NotNull(plan.Periode);
    }

    [Fact]
    public void BadLine_Discard_EmptiesThePlan()
    {
        string dir = CopySample();
        // A substitution dated before the school year, so it lies outside every period.
        File.AppendAllText(Path.Combine(dir, "GPU014.TXT"), "5;20230105;1;;;\"SCH\";\"BEC\";;;;;;;;;;;0;;;;;\r\n");
        var plan = Load(dir);
        Assert.Contains("ausserhalb aller Perioden", Assert.Single(plan.ImportIssues).Message);

        // Discard rejects the pending import and empties the plan.
        plan.Discard();

        Assert.False(plan.IsActive);
        Assert.False(plan.IsImportPending);
        Assert.Empty(plan.ImportIssues);
        Assert.Empty(plan.Lehrer);
        Assert.Empty(plan.Perioden);
    }

    [Fact]
    public void BadLine_Throw_AbortsWithTheIssue()
    {
        string dir = CopySample();
        File.AppendAllText(Path.Combine(dir, "P1", "GPU004.TXT"), "\"XYZ\";\"Zu kurz\"\r\n");
        var plan = new Stundenplan();

        // Throw mode stops at the first bad line; the exception carries the issue and wraps the
        // parser's ArgumentOutOfRangeException, and the plan stays inactive.
        var ex = Assert.Throws<UntisImportException>(() =>
            plan.Import(dir, UntisProgram.MasterFileName, new UntisImportOptions { ErrorMode = UntisImportErrorMode.Throw }));

        Assert.Equal("XYZ", ex.Issue.Key);
        Assert.Equal(5, ex.Issue.LineNumber);
        Assert.IsType<ArgumentOutOfRangeException>(ex.InnerException);
        Assert.False(plan.IsActive);
    }

    [Fact]
    public void BadMasterRecord_IsReportedWithMasterLine()
    {
        string dir = CopySample();
        // An extra Datei record naming GPU099.TXT is reported against the master file, with the
        // record type and file name.
        File.AppendAllText(Path.Combine(dir, UntisProgram.MasterFileName), "Datei;GPU099.TXT\r\n");

        var plan = Load(dir);

        var issue = Assert.Single(plan.ImportIssues);
        Assert.EndsWith(UntisProgram.MasterFileName, issue.FileName);
        Assert.Equal("Datei", issue.RecordType);
        Assert.Equal("GPU099.TXT", issue.Key);
    }

    [Fact]
    public void GPU015_ExportedAndReadBack()
    {
        var plan = Load();
        // ExportGPU015 writes course choices of the current period, so one is set first.
        plan.Periode = plan.Perioden[0];
        string dir = CopySample();
        string path = Path.Combine(dir, "GPU015_export.TXT");

        plan.ExportGPU015(path, GpuSettings());

        // Wie Kurs42Service: ein leerer Plan mit einer Periode liest die Datei wieder ein.
        var ziel = new Stundenplan();
        var periode = new Periode(ziel, "P1");
        ziel.Perioden.Add(periode);
        ziel.Periode = periode;
        // Reads the file back into an empty plan with one period, as Kurs42Service does; two
        // students with their course choices and alternatives must come back.
        ziel.ImportGPU015(path, GpuSettings());

        Assert.Equal(2, ziel.Studenten.Count);
        var kurswahl = Assert.Single(ziel.Studenten["YilmazEmi"].Kurswahlen[periode]);
        Assert.Equal(5, kurswahl.Unterricht?.Number);
        Assert.Equal("PH", kurswahl.Fach?.Name);
        Assert.Equal("EF", kurswahl.Klasse?.Name);
        var alternative = Assert.Single(kurswahl.AlternativKurse);
        Assert.Equal((6, "D", 2), (alternative.Unterricht.Number, alternative.Fach.Name, alternative.Priorität));
    }

    [Fact]
    public void GPU002_ExportedAndReadBack()
    {
        var plan = Load();
        string dir = CopySample();
        string path = Path.Combine(dir, "GPU002_export.TXT");

        // Exports P1's seven lessons and reads them into an empty plan with one period.
        plan.Perioden[0].Unterrichte.Export(path, GpuSettings());

        var ziel = new Stundenplan();
        var periode = new Periode(ziel, "P1");
        ziel.Perioden.Add(periode);
        ziel.Periode = periode;
        periode.Unterrichte.ImportGPU(path, GpuSettings());

        Assert.Equal(7, periode.Unterrichte.Count);
        var sport = Assert.Single(periode.Unterrichte[4].Rows);
        Assert.Equal(("WAG", "SP", 3d), (sport.Lehrer?.Name, sport.Fach?.Name, periode.Unterrichte[4].Wochenstunden));
        Assert.Equal(new[] { "5a", "5b" }, sport.Klassen.Select(k => k.Name));
        Assert.Equal(new[] { "TH1" }, sport.Fachräume.Select(r => r.Name));
    }

    [Fact]
    public void UpdateGPU014_ReadsNewSubstitutionsAndDerivesTheirType()
    {
        var plan = Load();
        string dir = CopySample();
        string path = Path.Combine(dir, "GPU014_neu.TXT");
        File.WriteAllText(path, "7;20241111;1;;1;\"MÜL\";;\"D\";;;;\"R101\";;;\"5a\";;;1;\"5a\";;202411101800;;;;\r\n");

        // The file adds substitution 7 to the four loaded ones, and its type is derived from the
        // loaded plan.
        plan.UpdateGPU014(path, Encoding.UTF8);

        Assert.Equal(5, plan.Vertretungen.Count);
        Assert.Equal(VertretungsTyp.Entfall, plan.Vertretungen[7].Art);
        // Die schon geladenen Vertretungen bleiben unverändert.
        Assert.Equal(VertretungsTyp.StattVertretung, plan.Vertretungen[4].Art);
    }

    [Fact]
    public void UpdateGPU014_AfterCollectImport_ThrowsOnBadLine()
    {
        var plan = Load();
        string dir = CopySample();
        string path = Path.Combine(dir, "GPU014_neu.TXT");
        File.WriteAllText(path, "8;20230105;1;;;\"SCH\";\"BEC\";;;;;;;;;;;0;;;;;\r\n");

        // UpdateGPU014 throws on a bad line even though Load used Collect mode; the issue is not
        // collected and substitution 8 is not added.
        var ex = Assert.Throws<UntisImportException>(() => plan.UpdateGPU014(path, Encoding.UTF8));

        Assert.Equal(1, ex.Issue.LineNumber);
        Assert.Empty(plan.ImportIssues);
        Assert.False(plan.Vertretungen.Contains(8));
    }
}
