using System.Runtime.Versioning;
using Microsoft.Extensions.DependencyInjection;
using ZALVOTRO.UntisTool.Contracts.Services;

namespace ZALVOTRO.UntisTool.Services.Update;

/// <summary>
/// Registriert das MSI-Update-System im DI-Container. 
/// </summary>
public static class UpdateServiceCollectionExtensions
{
    /// <remarks>
    /// Registriert MSI-System im DI-Container.
    /// Der Update-Client bekommt eine eigene HttpClient-Instanz, die fuer die gesamte
    /// Prozesslaufzeit lebt und nicht pro Aufruf angelegt wird.
    /// </remarks>
    [SupportedOSPlatform("windows")]
    public static IServiceCollection AddMsiUpdateService(
        this IServiceCollection services,
        UpdateOptions options
    )
    {
        // Only options is checked; a null services argument fails on the first AddSingleton call
        // instead.
        ArgumentNullException.ThrowIfNull(options);

        // All four are singletons, so the update client and its HttpClient are built once on first
        // resolve and shared for the whole process.
        return services
            .AddSingleton(options)
            .AddSingleton<IUpdateEnvironment, WindowsUpdateEnvironment>()
            .AddSingleton(_ => new UpdateClient(options, UpdateClient.CreateHttpClient()))
            .AddSingleton<IUpdateService, MsiUpdateService>();
    }
}
