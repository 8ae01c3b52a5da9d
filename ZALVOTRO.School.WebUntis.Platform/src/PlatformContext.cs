using System.Diagnostics.CodeAnalysis;
using System.Globalization;
using System.Net;
using System.Net.Http.Headers;
using System.Net.Http.Json;
using System.Security.Authentication;
using System.Text.Json;
using ZALVOTRO.Net.Http;
using ZALVOTRO.School.WebUntis.Platform.Components.Schemas;

namespace ZALVOTRO.School.WebUntis.Platform
{
    /// <summary>
    /// An authenticated session against the integration API. It is created only through
    /// CreateAsync, so a context always holds a token. It owns its HttpClient, which Dispose
    /// releases.
    /// </summary>
    public class PlatformContext : IDisposable
    {
        private bool _disposedValue;
        private readonly PlatformConnection _connection;
        private readonly HttpClient _httpClient;
        private readonly string _bearerToken;

        /// <summary>
        /// Private so that no context can exist without a token already fetched by
        /// GetBearerTokenAsync.
        /// </summary>
        private PlatformContext(PlatformConnection connection, string token)
        {
            _connection = connection ?? throw new ArgumentNullException(nameof(connection));
            if (_connection.APIURL is null)
                throw new InvalidOperationException("APIURL ist null.");

            // Relative request paths such as "WebUntis/api/rest/..." resolve against APIURL. This
            // works because APIURL (the WebUntis URL setting) is the server root or ends with a slash.
            _httpClient = new HttpClient() { BaseAddress = connection.APIURL };
            _httpClient.SetBasicAuth(connection.ClientID, connection.InterfacePassword);
            _bearerToken = token;
            // The Bearer header is set after SetBasicAuth. If both write the same Authorization
            // header, the token is the value that ends up being sent.
            _httpClient.DefaultRequestHeaders.Authorization = new AuthenticationHeaderValue("Bearer", _bearerToken);
        }

        /// <summary>
        /// Standard dispose pattern. The flag makes repeated calls no-ops, and managed resources
        /// are touched only when disposing is true.
        /// </summary>
        protected virtual void Dispose(bool disposing)
        {
            if (!_disposedValue)
            {
                if (disposing)
                {
                    _httpClient.Dispose();
                }
                _disposedValue = true;
            }
        }

        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        /// <summary>Erzeugt einen neuen, authentifizierten WebUntis-Client.</summary>
        public static async Task<PlatformContext> CreateAsync(PlatformConnection connection)
        {
            ArgumentNullException.ThrowIfNull(connection);

            // The token is awaited before construction, so an authentication failure throws here
            // and no half-built context escapes.
            var token = await GetBearerTokenAsync(connection).ConfigureAwait(false);
            return new PlatformContext(connection, token);
        }

        /// <summary>
        /// Performs a client-credentials grant against the tenant's SSO token endpoint. It throws
        /// InvalidOperationException for missing settings and AuthenticationException for a
        /// rejected or unreadable response.
        /// </summary>
        private static async Task<string> GetBearerTokenAsync(PlatformConnection _connection)
        {
            // The checks run before any network call, so misconfiguration fails fast with a
            // specific message.
            if (_connection.WebUntisURL is null)
                throw new InvalidOperationException("WebUntisURL ist null!");
            if (string.IsNullOrEmpty(_connection.ClientID))
                throw new InvalidOperationException("ClientID fehlt!");
            if (string.IsNullOrEmpty(_connection.InterfacePassword))
                throw new InvalidOperationException("InterfacePassword fehlt!");
            if (string.IsNullOrEmpty(_connection.TenantID))
                throw new InvalidOperationException("TenantID fehlt!");

            // This is a short-lived client used only for the token request. It is disposed when
            // the method returns, independent of the context's client.
            using var authClient = new HttpClient() { BaseAddress = _connection.APIURL };
            authClient.SetBasicAuth(_connection.ClientID, _connection.InterfacePassword);

            using var content = new FormUrlEncodedContent(new Dictionary<string, string>
             {
                 { "grant_type", "client_credentials" }
             });

            // TenantID is inserted into the path unescaped, so it must be URL-safe.
            var tokenUrl = new Uri($"WebUntis/api/sso/v3/{_connection.TenantID}/token", UriKind.Relative);

            var response = await authClient.PostAsync(tokenUrl, content).ConfigureAwait(false);

            if (!response.IsSuccessStatusCode)
            {
                // The response body is included in the exception so that server-side error details
                // reach the caller.
                var error = await response.Content.ReadAsStringAsync().ConfigureAwait(false);
                throw new AuthenticationException($"Auth Failed ({response.StatusCode}): {error}");
            }

            try
            {
                // Values come back as JsonElement. For a JSON string, ToString yields the raw text
                // without quotes.
                var data = await response.Content.ReadFromJsonAsync<Dictionary<string, object>>().ConfigureAwait(false);
                if (data != null && data.TryGetValue("access_token", out var token))
                    return token.ToString() ?? throw new AuthenticationException("Token ist leer.");
            }
            catch (JsonException) { /* Ignorieren, wir brauchen nur das Token */ }

            // This is reached when the body has no access_token field or cannot be parsed.
            throw new AuthenticationException("Konnte 'access_token' nicht aus der Antwort lesen.");
        }

        // --- UTILITIES ---

        private static string BuildQuery(string path, params (string key, object value)[] parameters)
        {
            // With no parameters, the path is returned unchanged and no "?" is appended.
            if (parameters == null || parameters.Length == 0) return path;

            var query = new List<string>();
            foreach (var p in parameters)
            {
                // Null values are skipped entirely. This is how optional filters and the first
                // page's offset are left out of the URL.
                if (p.value == null) continue;
                string valStr = p.value switch
                {
                    DateTime dt => dt.ToString("s"),
                    DateTimeOffset dto => dto.ToString("s"),
                    bool b => b ? "true" : "false",
                    _ => p.value.ToString() ?? string.Empty
                };
                query.Add($"{p.key}={Uri.EscapeDataString(valStr)}");
            }

            // An existing query string in the path is extended with "&" instead of a second "?".
            var separator = path.Contains('?', StringComparison.Ordinal) ? "&" : "?";
            return path + separator + string.Join("&", query);
        }

        /// <summary>
        /// Names are matched case-insensitively. Explicit JsonPropertyName attributes on the DTOs
        /// still define the expected keys.
        /// </summary>
        private static readonly JsonSerializerOptions s_jsonOptions = new()
        {
            PropertyNameCaseInsensitive = true
            // Die JsonConverter werden über DTO-Attribute angewendet
        };

        //https://developer.webuntis.com/api/integration-api-documentation/#/extern/v3/BASE%7Eextern%7EextStudents/getStudent
        public async Task<GetExternStudentDto> GetStudentByIdAsync(string studentId)
        {
            // The ID is appended to the path without escaping, so it must contain only path-safe
            // characters.
            ArgumentException.ThrowIfNullOrEmpty(studentId);
            var requestUri = BuildQuery("WebUntis/api/rest/extern/v3/students/" + studentId);
            return await _httpClient.GetJsonAsync<GetExternStudentDto>(requestUri, s_jsonOptions).ConfigureAwait(false);
        }

        //https://developer.webuntis.com/api/integration-api-documentation/#/extern/v3/BASE%7Eextern%7EextStudents/getStudents
        public async Task<IEnumerable<GetExternStudentDto>> GetStudentsAsync()
        {
            var allStudents = new List<GetExternStudentDto>();

            // Offset pagination works like this. With 250 students, the requests use offsets 0,
            // 100 and 200, and the last page of 50 ends the loop. With exactly 200, a third
            // request returns empty and ends it.
            int offset = 0;
            const int limit = 100;
            bool moreDataAvailable = true;

            while (moreDataAvailable)
            {
                var requestUri = BuildQuery("WebUntis/api/rest/extern/v3/students",
                    ("limit", "100"),
                    ("offset", offset > 0 ? offset.ToString(CultureInfo.InvariantCulture) : null)
                );

                var response = await _httpClient.GetJsonAsync<GetStudentsResponse>(requestUri, s_jsonOptions).ConfigureAwait(false);

                // A null response or an empty page ends paging. This guards against looping
                // forever on an empty result.
                if (response?.Students == null || !response.Students.Any())
                {
                    moreDataAvailable = false;
                }
                else
                {
                    allStudents.AddRange(response.Students);

                    // A short page means the last page has been reached, which saves one extra
                    // request.
                    if (response.Students.Count() < limit)
                    {
                        moreDataAvailable = false;
                    }
                    else
                    {
                        offset += limit;
                    }
                }
            }

            return allStudents;
        }

        //https://developer.webuntis.com/api/integration-api-documentation/#/extern/v1/absenceTimesController/getAbsenceTimes

        /// <summary>
        /// Liefert eine Übersicht aller Fehlzeiten in einem angegebenen Zeitraum. Über die optionalen Filter können die Daten auf ausgewählte Schüler und Klassen begrenzt werden
        /// </summary>
        /// <param name="start">Beginn der Zeitspanne.</param>
        /// <param name="end">Ende der Zeitspanne.</param>
        /// <param name="studentExternKey">Eindeutiger externer Schlüssel des Schülers. Dieser Filter und der Filter für Klasse sind optional- darf aber nicht mit diesen kombiniert werden. Es können nur Schüler angefragt werden, welche an der Schule WebUntis-Accounts besitzen.</param>
        /// <param name="className">Name der Klasse. Dieser Filter und der Filter für Schüler sind optional- dürfen aber nicht miteinander kombiniert werden. Es können nur Klassen angefragt werden, welche an der Schule WebUntis-Accounts besitzen.</param>
        /// <param name="countingOnly">Wenn false wird alles zurückgegeben, bei true nur abzurechnende Fehlzeiten.</param>
        public async Task<ClassRegExtStudentsAbsenceTimesRespDto> GetStudentAbsenceTimesAsync(
                    DateTime start,
                    DateTime end,
                    string? studentExternKey = null,
                    string? className = null,
                    bool? countingOnly = null)
        {
            // At least one filter is required. Passing both is not rejected here and is left to
            // the server.
            if (string.IsNullOrEmpty(studentExternKey) && string.IsNullOrEmpty(className))
                throw new ArgumentException("Entweder studentExternKey oder className muss angegeben werden.");

            var requestUri = BuildQuery("WebUntis/api/rest/extern/v1/classreg/students/absencetimes",
                ("start", start),
                ("end", end),
                ("studentExternKey", studentExternKey),
                ("className", className),
                ("countingOnly", countingOnly)
            );

            var response = await _httpClient
                            .GetJsonAsync<ClassRegExtStudentsAbsenceTimesRespDto>(requestUri, s_jsonOptions)
                            .ConfigureAwait(false);

            return response;
        }

        //https://developer.webuntis.com/api/integration-api-documentation/#/extern/v1/absenceTimesController/getLessonAbsenceTimes

        /// <summary>
        /// Liefert eine Übersicht aller Fehlzeiten in einer angegebenen Unterrichtsstunde einschließlich Doppelstunden
        /// </summary>
        /// <param name="start">Gibt den Start der Zeitspanne an.</param>
        /// <param name="end">Gibt das Ende der Zeitspanne an.</param>
        /// <param name="studentId">ID des Schülers. Dieser Filter und der Filter für periode sind optional- dürfen aber nicht miteinander kombiniert werden. Es können nur Schüler angefragt werden, welche an der Schule WebUntis-Accounts besitzen.</param>
        /// <param name="lessonId">ID der Unterrichtsstunde. Dieser Filter und der Filter für Schüler sind optional- dürfen aber nicht miteinander kombiniert werden.</param>
        /// <param name="countingOnly">Wenn false wird alles zurückgegeben, bei true nur abzurechnende Fehlzeiten.</param>
        public async Task<
            ClassRegExtStudentLessonAbsencesDto
        > GetStudentLessonAbsences(
            DateTime? start = null,
            DateTime? end = null,
            long? studentId = null,
            long? lessonId = null,
            bool? countingOnly = null
        )
        {
            // At least one of studentId or lessonId must be given. Start and end are optional and
            // are left out of the query when null.
            if (studentId == null && lessonId == null)
                throw new ArgumentException(
                    $"Entweder '{nameof(studentId)}' oder '{nameof(lessonId)}' muss angegeben werden."
                );
            string url = BuildQuery("WebUntis/api/rest/extern/v1/classreg/students/absencetimes",
                ("start", start),
                ("end", end),
                ("studentId", studentId),
                ("lessonId", lessonId),
                ("countingOnly", countingOnly));

            return await _httpClient.GetJsonAsync<ClassRegExtStudentLessonAbsencesDto>(url, s_jsonOptions).ConfigureAwait(false);
        }


        public async Task<IEnumerable<GetExternTeacherDto>> GetTeachersAsync()
        {
            var allStudents = new List<GetExternTeacherDto>();

            int offset = 0;
            const int limit = 100;
            bool moreDataAvailable = true;

            while (moreDataAvailable)
            {
                // This uses the same offset pagination as GetStudentsAsync, with the page size
                // taken from the limit constant.
                var requestUri = BuildQuery("WebUntis/api/rest/extern/v2/teachers",
                    ("limit", limit.ToString(CultureInfo.InvariantCulture)),
                    ("offset", offset > 0 ? offset.ToString(CultureInfo.InvariantCulture) : null)
                );
                var dataResponse = await _httpClient.GetJsonAsync<TeacherResponse>(requestUri, s_jsonOptions).ConfigureAwait(false);

                // An empty or missing teacher list ends paging.
                if (dataResponse?.Teachers == null || !dataResponse.Teachers.Any())
                {
                    moreDataAvailable = false;
                }
                else
                {
                    allStudents.AddRange(dataResponse.Teachers);

                    if (dataResponse.Teachers.Count() < limit)
                    {
                        moreDataAvailable = false;
                    }
                    else
                    {
                        offset += limit;
                    }
                }
            }

            return allStudents;
        }
    }
}
