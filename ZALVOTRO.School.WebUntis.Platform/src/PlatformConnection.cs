/*
 * Holds the settings for one school's WebUntis API. CreateContextAsync passes this object to
 * PlatformContext.CreateAsync, which fetches a bearer token before it builds the context.
 */
using System.Diagnostics.CodeAnalysis;

namespace ZALVOTRO.School.WebUntis.Platform
{
    public class PlatformConnection
    {
        /// <summary>
        /// Connections made by PlatformService.CreateConnection overwrite this default with the
        /// school's WebUntis URL.
        /// </summary>
        public Uri APIURL { get; init; } = new Uri("https://api.integration.webuntis.dev/");
        public required Uri WebUntisURL { get; init; }

        public required string TenantID { get; init; }
        public required string SchoolName { get; init; }
        public required string ClientID { get; init; }
        public required string ClientSecret { get; init; }
        public required string InterfacePassword { get; init; }

        public async Task<PlatformContext> CreateContextAsync()
        {
            return await PlatformContext.CreateAsync(this).ConfigureAwait(false);
        }
    }
}
