/*
 * Adds a Basic-Auth header setter and two GET helpers to HttpClient that turn a JSON response body
 * into T. Both GET overloads handle responses the same way. A 404 or a Content-Length of 0 returns
 * default(T). Any other non-success status throws InvalidOperationException with the status and
 * body text. Only a successful, non-empty body is deserialized. The first overload deserializes by
 * reflection with JsonSerializerOptions, which is why it carries the trimming and dynamic-code
 * attributes. The second uses a JsonTypeInfo<T> and carries no such attributes.
 */
using System.Net;
using System.Net.Http.Headers;
using System.Net.Http.Json;
using System.Text;
using System.Text.Json;
using System.Text.Json.Serialization.Metadata;

namespace ZALVOTRO.Net.Http;

public static class HttpClientExtensions
{
    /// <summary>
    /// Setzt die Basic-Authentifizierungs-Header für den HttpClient.
    /// </summary>
    /// <param name="client">Die Extension-Target HttpClient-Instanz.</param>
    /// <param name="username">Der Benutzername für die Authentifizierung.</param>
    /// <param name="password">Das Passwort für die Authentifizierung.</param>
    public static void SetBasicAuth(this HttpClient client, string username, string password)
    {
        // The header value is the Base64 of "username:password"; for example, "a" and "b" give
        // "a:b", which encodes to "YTpi".
        var authenticationString = $"{username}:{password}";
        var base64EncodedAuthenticationString = Convert.ToBase64String(Encoding.ASCII.GetBytes(authenticationString));
        // The header is set on DefaultRequestHeaders, so it goes with every later request sent by
        // this client until it is replaced.
        client.DefaultRequestHeaders.Authorization = new AuthenticationHeaderValue("Basic", base64EncodedAuthenticationString);
    }

    /// <summary>
    /// Führt einen asynchronen GET-Request aus.
    /// </summary>
    [System.Diagnostics.CodeAnalysis.RequiresUnreferencedCode("Calls HttpContent.ReadFromJsonAsync<T>(JsonSerializerOptions). Use the overload that takes a JsonTypeInfo<T>.")]
    [System.Diagnostics.CodeAnalysis.RequiresDynamicCode("Calls HttpContent.ReadFromJsonAsync<T>(JsonSerializerOptions). Use the overload that takes a JsonTypeInfo<T>.")]
    public static async Task<T> GetJsonAsync<T>(this HttpClient client, string requestUri, JsonSerializerOptions options)
    {
        using var response = await client.GetAsync(requestUri).ConfigureAwait(false);
        
        if (!response.IsSuccessStatusCode)
        {
            // The body is read before the 404 check so that the exception message for other
            // failures can include the server's error text.
            var responseBody = await response.Content.ReadAsStringAsync().ConfigureAwait(false);
            if (response.StatusCode == HttpStatusCode.NotFound)
            {
                return default!;
            }

            throw new InvalidOperationException($"API Error ({response.StatusCode}): {responseBody}");
        }

        // ContentLength is null when the response has no length header, so only an explicit zero
        // returns early; a missing length still goes on to deserialization.
        if (response.Content.Headers.ContentLength == 0)
        {
            return default!;
        }

        _ = await response.Content.ReadAsStringAsync().ConfigureAwait(false);
        return await response.Content.ReadFromJsonAsync<T>(options).ConfigureAwait(false)!;
    }

    /// <summary>
    /// Follows the same status and empty-body rules as the overload above, but deserializes through
    /// the supplied JsonTypeInfo&lt;T&gt;.
    /// </summary>
    public static async Task<T> GetJsonAsync<T>(this HttpClient client, string requestUri, JsonTypeInfo<T> jsonTypeInfo)
    {
        using var response = await client.GetAsync(requestUri).ConfigureAwait(false);

        if (!response.IsSuccessStatusCode)
        {
            var responseBody = await response.Content.ReadAsStringAsync().ConfigureAwait(false);
            if (response.StatusCode == HttpStatusCode.NotFound)
                return default!;
            throw new InvalidOperationException($"API Error ({response.StatusCode}): {responseBody}");
        }

        if (response.Content.Headers.ContentLength == 0)
            return default!;
        return await response.Content.ReadFromJsonAsync(jsonTypeInfo).ConfigureAwait(false)!;
    }
}
