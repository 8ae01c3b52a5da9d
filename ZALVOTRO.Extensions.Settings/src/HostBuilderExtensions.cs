/*
 * Queues a settings callback on the builder of the shared Settings.Default, creating that builder
 * on the first call; the callbacks run later, when the host configures services.
 */
using Microsoft.Extensions.Hosting;

namespace ZALVOTRO.Extensions.Settings;

public static class HostBuilderExtensions
{
    public static IHostBuilder ConfigureSettings(
        this IHostBuilder hostBuilder,
        Action<HostBuilderContext, ISettingBuilder> configureSettings)
    {
        var settings = Settings.Default;
        settings.SettingBuilder ??= new SettingBuilder(hostBuilder);
        settings.SettingBuilder.ConfigureSettingsActions.Add(configureSettings);

        return hostBuilder;
    }
}
