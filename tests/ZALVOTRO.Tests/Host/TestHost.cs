using System.Globalization;
using Microsoft.Extensions.DependencyInjection;
using ZALVOTRO.Crypt;
using ZALVOTRO.UI.Contracts;
using ZALVOTRO.UI.Contracts.Navigation;
using ZALVOTRO.UI.Contracts.Services;
using ZALVOTRO.UI.Services;
using ZALVOTRO.UntisTool;
using ZALVOTRO.UntisTool.Contracts.Services;

// Every test on the host shares its state (plan, settings, user data store): one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace ZALVOTRO.Tests.Host;

/// <summary>
/// The program's host (ZALVOTRO.UntisTool <see cref="App"/>) as the WPF program builds it, from the shipped
/// default files, with the UI doubles handed in. A process holds one host (the settings store and
/// Ioc.Default are process-wide), so every test that needs it shares this one.
/// </summary>
public static class TestHost
{
    private static readonly Lazy<App> s_app = new(Create);

    public static MessageBoxDouble MessageBox { get; } = new();
    public static FileDialogDouble FileDialog { get; } = new();
    public static ViewDialogDouble ViewDialog { get; } = new();
    public static LicenceDialogDouble LicenceDialog { get; } = new();
    public static ApplicationDouble Application { get; } = new();
    public static NavigationDouble Navigation { get; } = new();
    public static SettingsDouble Settings { get; } = new();

    /// <summary>%Temp% and %AppData% of the host point here (beside the tests), as they would on Windows.</summary>
    public static string Directory { get; } = Path.Combine(AppContext.BaseDirectory, "host");

    /// <summary>All registrations the host made, captured from its service collection.</summary>
    public static IServiceCollection Registrations { get; private set; } = null!;

    public static App App => s_app.Value;

    public static IServiceProvider Services => App.ServiceProvider;

    private static App Create()
    {
        CultureInfo.CurrentCulture = CultureInfo.CurrentUICulture = new CultureInfo("de-DE");
        Environment.SetEnvironmentVariable("Temp", Directory + Path.DirectorySeparatorChar);
        Environment.SetEnvironmentVariable("AppData", Directory + Path.DirectorySeparatorChar);
        if (System.IO.Directory.Exists(Directory))
            System.IO.Directory.Delete(Directory, recursive: true);
        System.IO.Directory.CreateDirectory(Directory);

        var app = new App((_, services) =>
        {
            services
                .AddSingleton<IMessageBoxService>(MessageBox)
                .AddSingleton<IFileDialogService>(FileDialog)
                .AddSingleton<IViewDialogService>(ViewDialog)
                .AddSingleton<ILicenceDialogService>(LicenceDialog)
                .AddSingleton<IApplicationService>(Application)
                .AddSingleton<INavigationService>(Navigation)
                .AddSingleton<INavigationViewService>(Navigation)
                .AddSingleton<ISettingsService>(Settings)
                .AddSingleton<IProgressDialogService, ProgressDialogDouble>()
                .AddSingleton<IPageService, PageDouble>()
                .AddSingleton<IWindowService, WindowDouble>()
                .AddSingleton<IClipboardService, ClipboardDouble>()
                .AddSingleton<IWebWindowService, WebWindowDouble>();
            Registrations = services;
        });

        // As on the program's start; without a UI thread the bridge forwards plan events at once.
        var context = SynchronizationContext.Current;
        SynchronizationContext.SetSynchronizationContext(null);
        try
        {
            app.OnLaunched();
        }
        finally
        {
            SynchronizationContext.SetSynchronizationContext(context);
        }
        return app;
    }
}

[CollectionDefinition(Name)]
public sealed class HostCollection
{
    public const string Name = "Host";
}
