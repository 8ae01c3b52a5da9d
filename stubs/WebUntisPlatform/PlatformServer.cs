// Stand-in for the WebUntis platform API (integration REST API): a small HTTP server on 127.0.0.1
// that serves, from a JSON data file, exactly the endpoints the client (ZALVOTRO.School.WebUntis.Platform PlatformContext) calls.
using System.Collections.Concurrent;
using System.Globalization;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Text.Json.Nodes;
using System.Web;

namespace ZALVOTRO.Stubs.WebUntisPlatform;

/// <summary>
/// Lokaler Ersatz für die WebUntis-Plattform-API. Die Datendatei enthält <c>students</c> (Schüler,
/// wie sie die Schülerabfrage liefert, samt <c>classAssignments</c>) und <c>absenceTimes</c>
/// (Fehlzeiten mit <c>studentExternKey</c>, <c>start</c>, <c>end</c>, <c>minutes</c>,
/// <c>subjectName</c>, <c>status</c>, <c>type</c>).
/// </summary>
public sealed class PlatformServer : IDisposable
{
    /// <summary>Minuten einer Unterrichtsstunde.</summary>
    private const int LessonMinutes = 45;

    /// <summary>Ab so vielen Fehlstunden an einem Tag zählt der Tag als ganzer Fehltag.</summary>
    private const int LessonsPerFullDay = 6;

    private readonly HttpListener _listener = new();
    private readonly ConcurrentDictionary<string, bool> _tokens = new();
    private JsonArray _students = [];
    private JsonArray _absenceTimes = [];
    private Task? _loop;

    /// <summary>
    /// Liest die Datendatei und lauscht auf 127.0.0.1 (Port 0 = freier Port).
    /// </summary>
    /// <returns>Die Basisadresse, z. B. <c>http://127.0.0.1:5080/</c>.</returns>
    public string Start(string dataFile, int port)
    {
        var data = JsonNode.Parse(File.ReadAllText(dataFile))!;
        _students = data["students"]?.AsArray() ?? [];
        _absenceTimes = data["absenceTimes"]?.AsArray() ?? [];

        if (port == 0)
        {
            var probe = new TcpListener(IPAddress.Loopback, 0);
            probe.Start();
            port = ((IPEndPoint)probe.LocalEndpoint).Port;
            probe.Stop();
        }

        var url = $"http://127.0.0.1:{port}/";
        _listener.Prefixes.Add(url);
        _listener.Start();
        _loop = Task.Run(ServeAsync);
        return url;
    }

    /// <summary>Beendet den Server.</summary>
    public void Stop()
    {
        if (_listener.IsListening)
            _listener.Stop();
        _loop?.Wait();
    }

    public void Dispose()
    {
        Stop();
        _listener.Close();
    }

    private async Task ServeAsync()
    {
        while (_listener.IsListening)
        {
            HttpListenerContext context;
            try
            {
                context = await _listener.GetContextAsync().ConfigureAwait(false);
            }
            catch (Exception ex) when (ex is HttpListenerException or ObjectDisposedException or InvalidOperationException)
            {
                return;
            }

            HttpStatusCode status;
            JsonNode body;
            try
            {
                (status, body) = Handle(context.Request);
            }
            catch (FormatException ex)
            {
                (status, body) = (HttpStatusCode.BadRequest, Error(ex.Message));
            }
            var bytes = Encoding.UTF8.GetBytes(body.ToJsonString());
            context.Response.StatusCode = (int)status;
            context.Response.ContentType = "application/json; charset=utf-8";
            context.Response.ContentLength64 = bytes.Length;
            await context.Response.OutputStream.WriteAsync(bytes).ConfigureAwait(false);
            context.Response.Close();
        }
    }

    private (HttpStatusCode, JsonNode) Handle(HttpListenerRequest request)
    {
        var segments = request.Url!.AbsolutePath.Trim('/').Split('/');
        var path = string.Join('/', segments);
        var query = request.QueryString;

        // POST WebUntis/api/sso/v3/{tenant}/token
        if (request.HttpMethod == "POST" && segments.Length == 6 && path.StartsWith("WebUntis/api/sso/v3/", StringComparison.Ordinal) && segments[5] == "token")
            return IssueToken(request);

        var authorization = request.Headers["Authorization"] ?? "";
        if (!authorization.StartsWith("Bearer ", StringComparison.Ordinal) || !_tokens.ContainsKey(authorization["Bearer ".Length..]))
            return (HttpStatusCode.Unauthorized, Error("invalid_token"));

        if (request.HttpMethod == "GET" && path == "WebUntis/api/rest/extern/v3/students")
        {
            int offset = int.Parse(query["offset"] ?? "0", CultureInfo.InvariantCulture);
            int limit = int.Parse(query["limit"] ?? "100", CultureInfo.InvariantCulture);
            var page = new JsonArray(_students.Skip(offset).Take(limit).Select(s => s!.DeepClone()).ToArray());
            return (HttpStatusCode.OK, new JsonObject { ["students"] = page });
        }

        if (request.HttpMethod == "GET" && path == "WebUntis/api/rest/extern/v1/classreg/students/absencetimes")
            return AbsenceTimes(query["start"], query["end"], query["studentExternKey"], query["className"]);

        return (HttpStatusCode.NotFound, Error("not_found"));
    }

    /// <summary>Client-Credentials-Grant: verlangt Basic-Auth und grant_type=client_credentials.</summary>
    private (HttpStatusCode, JsonNode) IssueToken(HttpListenerRequest request)
    {
        var authorization = request.Headers["Authorization"] ?? "";
        // Any non-empty Basic header gets a token, and the tenant segment of the path is never
        // checked, whereas a real OAuth client-credentials endpoint verifies the client id and
        // secret and rejects unknown clients.
        if (!authorization.StartsWith("Basic ", StringComparison.Ordinal) || authorization.Length == "Basic ".Length)
            return (HttpStatusCode.Unauthorized, Error("invalid_client"));

        using var reader = new StreamReader(request.InputStream, Encoding.UTF8);
        var form = HttpUtility.ParseQueryString(reader.ReadToEnd());
        if (form["grant_type"] != "client_credentials")
            return (HttpStatusCode.BadRequest, Error("unsupported_grant_type"));

        var token = Guid.NewGuid().ToString("N");
        // Tokens stay valid for as long as this server runs, although the response reports
        // expires_in 3600; in OAuth, a token is no longer accepted once that lifetime has passed.
        _tokens[token] = true;
        return (HttpStatusCode.OK, new JsonObject
        {
            ["access_token"] = token,
            ["token_type"] = "Bearer",
            ["expires_in"] = 3600
        });
    }

    /// <summary>
    /// Fehlzeiten im Zeitraum, je Schüler mit Summen; gefiltert nach Schüler oder nach Klasse
    /// (Klassenzuordnung, die in den Zeitraum fällt).
    /// </summary>
    private (HttpStatusCode, JsonNode) AbsenceTimes(string? startText, string? endText, string? studentExternKey, string? className)
    {
        if (!DateTime.TryParse(startText, CultureInfo.InvariantCulture, out var start) || !DateTime.TryParse(endText, CultureInfo.InvariantCulture, out var end))
            return (HttpStatusCode.BadRequest, Error("start und end sind erforderlich"));

        var students = _students.Select(s => s!.AsObject())
            .Where(s => string.IsNullOrEmpty(studentExternKey) || (string?)s["externKey"] == studentExternKey)
            .Where(s => string.IsNullOrEmpty(className) || (s["classAssignments"]?.AsArray() ?? []).Any(c =>
                (string?)c!["className"] == className
                && DateOnly.Parse((string)c["startDate"]!, CultureInfo.InvariantCulture) <= DateOnly.FromDateTime(end)
                && (c["endDate"] is null || DateOnly.Parse((string)c["endDate"]!, CultureInfo.InvariantCulture) >= DateOnly.FromDateTime(start))));

        var result = new JsonArray();
        foreach (var student in students)
        {
            var times = _absenceTimes.Select(a => a!.AsObject())
                .Where(a => (string?)a["studentExternKey"] == (string?)student["externKey"])
                .Where(a =>
                {
                    var absenceStart = DateTime.Parse((string)a["start"]!, CultureInfo.InvariantCulture);
                    return absenceStart >= start && absenceStart <= end;
                })
                .ToList();

            result.Add(new JsonObject
            {
                ["studentId"] = student["id"]?.DeepClone(),
                ["studentExternKey"] = student["externKey"]?.DeepClone(),
                ["totals"] = Stats(times),
                ["excusedTotals"] = Stats(times.Where(a => (string?)a["status"] == "entschuldigt")),
                ["unexcusedTotals"] = Stats(times.Where(a => (string?)a["status"] == "nicht entschuldigt")),
                ["absenceTimes"] = new JsonArray(times.Select(a => (JsonNode)new JsonObject
                {
                    ["start"] = a["start"]?.DeepClone(),
                    ["end"] = a["end"]?.DeepClone(),
                    ["minutes"] = a["minutes"]?.DeepClone(),
                    ["subjectName"] = a["subjectName"]?.DeepClone(),
                    ["status"] = a["status"]?.DeepClone(),
                    ["type"] = a["type"]?.DeepClone()
                }).ToArray())
            });
        }

        return (HttpStatusCode.OK, new JsonObject { ["students"] = result });
    }

    /// <summary>
    /// Summen: Fehlstunden (Minuten der Abwesenheiten / 45), davon ganze Fehltage und übrige
    /// Stunden, sowie die Zahl der Verspätungen.
    /// </summary>
    private static JsonObject Stats(IEnumerable<JsonObject> times)
    {
        var list = times.ToList();
        var lessonsPerDay = list.Where(a => (string?)a["type"] == "ABSENCE")
            .GroupBy(a => DateTime.Parse((string)a["start"]!, CultureInfo.InvariantCulture).Date)
            .Select(day => day.Sum(a => (int)a["minutes"]!) / LessonMinutes)
            .ToList();

        return new JsonObject
        {
            ["days"] = new JsonObject
            {
                ["count"] = lessonsPerDay.Count(l => l >= LessonsPerFullDay),
                ["remainingHours"] = lessonsPerDay.Where(l => l < LessonsPerFullDay).Sum()
            },
            ["hours"] = lessonsPerDay.Sum(),
            ["delays"] = list.Count(a => (string?)a["type"] == "DELAY")
        };
    }

    private static JsonObject Error(string message) => new() { ["error"] = message };
}
