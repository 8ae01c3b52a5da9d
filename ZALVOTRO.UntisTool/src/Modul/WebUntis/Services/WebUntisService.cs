/*
 * Opens a WebUntis platform context from the stored connection settings.
 */
using System;
using System.Threading.Tasks;
using ZALVOTRO.Extensions.Settings;
using ZALVOTRO.School.WebUntis.Platform;
using ZALVOTRO.UntisTool.Modul.WebUntis.Models;

namespace ZALVOTRO.UntisTool.Modul.WebUntis.Services;

public sealed class WebUntisService
{
    private readonly PlatformService _platformService;
    private readonly ISetting<WebUntisSettings> _webUntisSettings;

    public WebUntisService(PlatformService platformService, ISetting<WebUntisSettings> webUntisSettings)
    {
        _platformService = platformService;
        _webUntisSettings = webUntisSettings;
    }

    /// <summary>
    /// Reads the settings on each call, so an edited URL, tenant, school name or secret takes
    /// effect on the next call; each call also creates a new connection before building the
    /// context.
    /// </summary>
    internal async Task<PlatformContext> GetPlatformContextAsync()
    {
        var settings = _webUntisSettings.Value;
         return await _platformService.CreateConnection(new(settings.URL), settings.TenantID, settings.Schoolname, settings.OIDC_Secret).CreateContextAsync().ConfigureAwait(false);
    }
}
