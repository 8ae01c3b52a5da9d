/*
 * Builds a PlatformContext the way the program connects, through PlatformService and
 * CreateConnection, against a PlatformServer started on a free port from a JSON file. It then
 * checks students, paging, absence times, a rejected token and missing credentials. xUnit creates
 * a new instance for each test, so each test owns one server and its temp files, and Dispose
 * releases both. The constructor fixes the culture before any test code runs.
 */
using System.Globalization;
using System.Text.Json.Nodes;
using ZALVOTRO.Contact;
using ZALVOTRO.School.WebUntis.Platform;
using ZALVOTRO.School.WebUntis.Platform.Components.Schemas;
using ZALVOTRO.Stubs.WebUntisPlatform;

namespace ZALVOTRO.Tests.WebUntis;

/// <summary>
/// PlatformService → PlatformConnection → PlatformContext gegen den WebUntis-Stand-in auf einem freien Port,
/// verbunden so, wie ZALVOTRO.UntisTool WebUntisService es tut (die WebUntis-URL aus den Einstellungen).
/// </summary>
public sealed class PlatformContextTests : IDisposable
{
    /// <summary>
    /// JSON the server reads in most tests, copied into the output directory under data/webuntis.
    /// </summary>
    private static readonly string SampleData = Path.Combine(AppContext.BaseDirectory, "data", "webuntis", "platform.json");

    /// <summary>
    /// One server per test instance, not started yet; each test calls Start itself so it can choose
    /// the data file.
    /// </summary>
    private readonly PlatformServer _server = new();
    /// <summary>
    /// Files a test writes for the server to read; Dispose deletes them.
    /// </summary>
    private readonly List<string> _tempFiles = [];

    public PlatformContextTests()
    {
        // Sets both cultures of the running thread to German, so culture-dependent parsing and
        // formatting give the same results on every machine.
        CultureInfo.CurrentCulture = CultureInfo.CurrentUICulture = new CultureInfo("de-DE");
    }

    public void Dispose()
    {
        // The server is disposed before the files are deleted, because it was started from them.
        _server.Dispose();
        _tempFiles.ForEach(File.Delete);
    }

    /// <summary>
    /// The parameters default to the credentials every fact uses; only the theory at the end passes
    /// an empty one. The school name and the OIDC secret always go into CreateConnection unchanged.
    /// </summary>
    private static Task<PlatformContext> CreateContextAsync(string url, string clientId = "zalvotro-app", string password = "app-secret", string tenant = "4711")
    {
        var service = new PlatformService(clientId, password);
        // Missing credentials surface from this call as InvalidOperationException (see the
        // theory). The context it returns keeps a token that only this server instance accepts
        // (see the restart test).
        return service.CreateConnection(new Uri(url), tenant, "Demo-Schule", "oidc-secret").CreateContextAsync();
    }

    [Fact]
    public async Task GetStudentsAsync_liest_Schueler_mit_Geschlecht_und_Klassenzuordnungen()
    {
        // Port 0 lets the operating system pick a free port; Start returns the resulting URL.
        using var context = await CreateContextAsync(_server.Start(SampleData, 0));

        var students = (await context.GetStudentsAsync()).ToList();

        Assert.Equal([1001L, 1002, 1003, 1004, 1005, 1006, 1007, 1008], students.Select(s => s.Id));
        // Gender!.Value throws if a student comes back without a gender, so all eight must carry
        // one.
        Assert.Equal([Gender.Female, Gender.Male, Gender.Female, Gender.Diverse, Gender.Male, Gender.Male, Gender.Female, Gender.Male], students.Select(s => s.Gender!.Value));
        var deniz = students.Single(s => s.ExternKey == "S1004");
        Assert.Equal("YilmazDeniz", deniz.ShortName);
        Assert.Equal(new DateOnly(2008, 7, 9), deniz.Birthday);
        // Assignments arrive in date order: 10a until 20 Dec 2024, then 10b from 7 Jan 2025.
        Assert.Collection(deniz.ClassAssignments,
            c => Assert.Equal(("10a", new DateOnly(2024, 8, 1), new DateOnly(2024, 12, 20)), (c.ClassName, c.StartDate!.Value, c.EndDate!.Value)),
            c => Assert.Equal(("10b", new DateOnly(2025, 1, 7), new DateOnly(2025, 7, 31)), (c.ClassName, c.StartDate!.Value, c.EndDate!.Value)));
    }

    [Fact]
    public async Task GetStudentsAsync_holt_alle_Seiten()
    {
        // 130 generated students that carry only an id, an extern key, names and a gender.
        var students = new JsonArray(Enumerable.Range(1, 130).Select(i => (JsonNode)new JsonObject
        {
            ["id"] = i,
            ["externKey"] = $"S{i}",
            ["lastName"] = $"Nachname{i}",
            ["shortName"] = $"Kurz{i}",
            ["gender"] = "male"
        }).ToArray());
        // The temp path is registered before anything is written to it, so Dispose deletes it even
        // when a later step throws.
        var file = Path.GetTempFileName();
        _tempFiles.Add(file);
        File.WriteAllText(file, new JsonObject { ["students"] = students }.ToJsonString());
        using var context = await CreateContextAsync(_server.Start(file, 0));

        var result = (await context.GetStudentsAsync()).ToList();

        // Every id from 1 to 130, in order. A page that is lost or read twice while the context
        // follows the server's paging changes this sequence.
        Assert.Equal(Enumerable.Range(1, 130).Select(i => (long)i), result.Select(s => s.Id));
    }

    [Fact]
    public async Task GetStudentAbsenceTimesAsync_liefert_Fehlzeiten_des_Schuelers_im_Schuljahr()
    {
        using var context = await CreateContextAsync(_server.Start(SampleData, 0));

        // Zeitraum wie ZALVOTRO.UntisTool AbsenceService: Schuljahr 2024/25 von 0 Uhr des ersten bis zum Ende des letzten Tages.
        var response = await context.GetStudentAbsenceTimesAsync(
            new DateOnly(2024, 8, 1).ToDateTime(TimeOnly.MinValue),
            new DateOnly(2025, 7, 31).ToDateTime(TimeOnly.MaxValue),
            "S1001");

        var student = Assert.Single(response.Students);
        Assert.Equal(1001, student.StudentId);
        Assert.Equal(9, student.AbsenceTimes.Count());
        // InRange is inclusive, and the upper bound of midnight on 1 Aug 2025 covers the whole of
        // 31 July.
        Assert.All(student.AbsenceTimes, a => Assert.InRange(a.Start, new DateTime(2024, 8, 1), new DateTime(2025, 8, 1)));
        var delay = Assert.Single(student.AbsenceTimes, a => a.Type == ClassRegExtStudentAbsenceType.Delay);
        Assert.Equal((new DateTime(2024, 10, 7, 8, 0, 0), 10, "E", "nicht entschuldigt"), (delay.Start, delay.Minutes, delay.SubjectName, delay.Status));
        // The 8 hours split into 2 excused and 6 unexcused. Days counts 1 whole day plus 2
        // remaining hours, and the single delay is an unexcused one.
        Assert.Equal((8L, 1, 2, 1L), (student.Totals!.Hours, student.Totals.Days!.Count, student.Totals.Days.RemainingHours, student.Totals.Delays));
        Assert.Equal((2L, 0L), (student.ExcusedTotals!.Hours, student.ExcusedTotals.Delays));
        Assert.Equal((6L, 1, 1L), (student.UnexcusedTotals!.Hours, student.UnexcusedTotals.Days!.Count, student.UnexcusedTotals.Delays));
    }

    [Fact]
    public async Task GetStudentAbsenceTimesAsync_ohne_Schueler_und_Klasse_wirft()
    {
        using var context = await CreateContextAsync(_server.Start(SampleData, 0));

        // Neither the optional student key nor a class is passed, so a date range alone is
        // rejected.
        await Assert.ThrowsAsync<ArgumentException>(() => context.GetStudentAbsenceTimesAsync(new DateTime(2024, 8, 1), new DateTime(2025, 7, 31)));
    }

    [Fact]
    public async Task Unbekanntes_Token_wird_abgewiesen()
    {
        var url = _server.Start(SampleData, 0);
        using var context = await CreateContextAsync(url);
        // Ein neu gestarteter Server kennt das Token des Kontexts nicht.
        _server.Stop();
        // The new server reuses the old port through new Uri(url).Port, so the context's next
        // request reaches a server that never issued its token.
        using var restarted = new PlatformServer();
        restarted.Start(SampleData, new Uri(url).Port);

        // The 401 response surfaces as InvalidOperationException, and its message contains
        // Unauthorized.
        var ex = await Assert.ThrowsAsync<InvalidOperationException>(() => context.GetStudentsAsync());
        Assert.Contains("Unauthorized", ex.Message, StringComparison.Ordinal);
    }

    [Theory]
    [InlineData("", "app-secret", "4711", "ClientID fehlt!")]
    [InlineData("zalvotro-app", "", "4711", "InterfacePassword fehlt!")]
    [InlineData("zalvotro-app", "app-secret", "", "TenantID fehlt!")]
    public async Task CreateContextAsync_ohne_Zugangsdaten_wirft(string clientId, string password, string tenant, string message)
    {
        // The server is running, so the empty credential is the only thing that can make context
        // creation fail.
        var url = _server.Start(SampleData, 0);

        var ex = await Assert.ThrowsAsync<InvalidOperationException>(() => CreateContextAsync(url, clientId, password, tenant));
        // Each empty value has its own exact message.
        Assert.Equal(message, ex.Message);
    }
}
