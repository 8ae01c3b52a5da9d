using System;
using Microsoft.Extensions.DependencyInjection;

namespace ZALVOTRO.Extensions.DependencyInjection;

/// <summary>
/// Hilfsklasse mit Erweiterungen für Dienstsammlungen.
/// </summary>
public static class ServiceCollectionExtensions
{
    /// <summary>
    /// Registriert einen Dienst als pro-Anfrage-Scope-Fabrik.
    /// </summary>
    public static IServiceCollection AddScopedFactory<TService>(this IServiceCollection services) where TService : class
    {
        ArgumentNullException.ThrowIfNull(services);

        // Each call to the Func resolves again from the scope's provider, so TService's own
        // registration decides whether the instances are shared. TService must be registered
        // separately, or the call throws.
        return services.AddScoped(sp => new Func<TService>(sp.GetRequiredService<TService>));
    }

    /// <summary>
    /// Registriert einen Dienst als Singleton-Fabrik.
    /// </summary>
    public static IServiceCollection AddSingletonFactory<TService>(this IServiceCollection services) where TService : class
    {
        ArgumentNullException.ThrowIfNull(services);

        // Here sp is the root provider, so the Func resolves TService from the root even when it
        // is called inside a scope.
        return services.AddSingleton(sp => new Func<TService>(sp.GetRequiredService<TService>));
    }

    /// <summary>
    /// Registriert einen Dienst als Einweg-Fabrik.
    /// </summary>
    public static IServiceCollection AddTransientFactory<TService>(this IServiceCollection services) where TService : class
    {
        ArgumentNullException.ThrowIfNull(services);

        // A new delegate is built per resolution, but what it returns still follows TService's own
        // lifetime.
        return services.AddTransient(sp => new Func<TService>(sp.GetRequiredService<TService>));
    }
}
