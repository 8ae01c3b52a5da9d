/*
 * Wires settings into host startup. The constructor hooks ConfigureSettings into the host's
 * service configuration. When that runs, it makes this builder the builder of Settings.Default and
 * registers that instance as ISettings. It then runs the queued callbacks so they can add
 * providers, and finally builds.
 */
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.Hosting;

namespace ZALVOTRO.Extensions.Settings;

public class SettingBuilder : ISettingBuilder
{
    private bool _settingBuild;
    private readonly List<ISettingProvider> _sources = [];

    internal List<Action<HostBuilderContext, ISettingBuilder>> ConfigureSettingsActions { get; } = [];

    public SettingBuilder(IHostBuilder hostBuilder)
    {
        ArgumentNullException.ThrowIfNull(hostBuilder);

        hostBuilder.ConfigureServices(ConfigureSettings);
    }

    private void ConfigureSettings(HostBuilderContext context, IServiceCollection collection)
    {
        Settings.Default.SettingBuilder = this;
        collection.AddSingleton<ISettings>(Settings.Default);

        foreach (var configureSettings in ConfigureSettingsActions)
            configureSettings(context, this);

        Build();
    }

    public IList<ISettingProvider> Sources => _sources;

    public ISettingBuilder Add(ISettingProvider source)
    {
        ArgumentNullException.ThrowIfNull(source);

        // Order is kept: Settings.Load merges sources in this order, so later ones override
        // earlier ones.
        _sources.Add(source);
        return this;
    }

    public ISettings Build()
    {
        // A second Build throws, including one made from a callback before ConfigureSettings
        // reaches its own Build.
        if (_settingBuild)
            throw new InvalidOperationException("Settings schon gebildet!");

        _settingBuild = true;
        Settings.Default.Load();

        return Settings.Default;
    }
}
