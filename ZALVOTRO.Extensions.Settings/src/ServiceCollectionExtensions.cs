/*
 * Creates one setting per call, named after the type unless a name is given, registers it as a
 * singleton ISetting<T> and adds it to the shared list that Settings.Save walks.
 */
using Microsoft.Extensions.DependencyInjection;

namespace ZALVOTRO.Extensions.Settings;

public static class ServiceCollectionExtensions
{
    public static IServiceCollection AddSettings<TSetting>(
        this IServiceCollection services,
        string? name = null)
    {
        var setting = new Setting<TSetting>(name ?? typeof(TSetting).Name);
        services.AddSingleton<ISetting<TSetting>>(setting);
        Settings.Default.SettingList.Add(setting);
        return services;
    }
}
