/*
 * Starts the WPF application around a shared host object built from two callbacks.
 * ConfigureServices fills the dependency container with UI services, pages, dialog views and
 * view-model-to-window mappings. ConfigureWindows then adds more window pairs to the already built
 * provider. OnStartup sets the UI language, builds the options page tree, starts the host, hooks
 * its exit handler and finally shows the main window. Static GetService lets code that is not
 * container-created, such as the main window's property initializers, reach the same provider.
 */
using System;
using System.Globalization;
using System.Runtime.Versioning;
using System.Windows;
using System.Windows.Markup;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.Hosting;
using ZALVOTRO.Configuration.Windows;
using ZALVOTRO.Crypt;
using ZALVOTRO.UI.Contracts;
using ZALVOTRO.UI.Contracts.Navigation;
using ZALVOTRO.UI.Contracts.Services;
using ZALVOTRO.UI.Contracts.Views;
using ZALVOTRO.UI.Services;
using ZALVOTRO.UI.Windows.Extensions;
using ZALVOTRO.UI.Windows.Services;
using ZALVOTRO.UI.Windows.Services.Navigation;
using ZALVOTRO.UntisTool.Contracts.Services;
using ZALVOTRO.UntisTool.Modul.LBV.ViewModels;
using ZALVOTRO.UntisTool.Modul.SchILD.ViewModels;
using ZALVOTRO.UntisTool.Modul.Untis.ViewModels;
using ZALVOTRO.UntisTool.Modul.UntStat.ViewModels;
using ZALVOTRO.UntisTool.ViewModels;
using ZALVOTRO.UntisTool.WPF.Modul.ASD.Views;
using ZALVOTRO.UntisTool.WPF.Modul.LBV.Views;
using ZALVOTRO.UntisTool.WPF.Modul.SchILD.Views;
using ZALVOTRO.UntisTool.WPF.Modul.Support.Views;
using ZALVOTRO.UntisTool.WPF.Modul.Untis.Views;
using ZALVOTRO.UntisTool.WPF.Modul.UntStat.Views;
using ZALVOTRO.UntisTool.WPF.Modul.WebUntis.Views;
using ZALVOTRO.UntisTool.WPF.Views;
using RenewMappingOptions = ZALVOTRO.UntisTool.Services.RenewMappingOptions;

namespace ZALVOTRO.UntisTool.WPF;

[SupportedOSPlatform("windows")]
internal sealed partial class App : Application
{
    /// <summary>
    /// Field initializers run before the constructor body, so the host exists before the exception
    /// handler below is attached.
    /// </summary>
    private readonly ZALVOTRO.UntisTool.App _app = new ZALVOTRO.UntisTool.App(ConfigureServices, ConfigureWindows);

    internal static T GetService<T>() where T : class
    {
        // Relies on Application.Current being this App; GetRequiredService throws
        // InvalidOperationException when T is not registered.
        return (Current as App)!._app.ServiceProvider.GetRequiredService<T>();
    }

    public App()
    {
        DispatcherUnhandledException += (_, e) =>
        {
            // The host's return value decides the outcome: true keeps the app running, false lets
            // WPF's default handling end the process.
            e.Handled = _app.OnUnhandledException(e.Exception);
        };
    }

    /// <summary>
    /// Pages are mostly singletons, so their state survives navigating away and back; dialog views
    /// are transient, so every resolve builds a fresh control.
    /// </summary>
    private static void ConfigureServices(HostBuilderContext context, IServiceCollection services)
    {
        // Allgemeine UI-Dienste
        services
            .AddSingleton<IDispatcherService, DispatcherService>()
            .AddSingleton<IFileDialogService, FileDialogService>()
            .AddSingleton<IInfoDialogService, InfoDialogService>()
            .AddSingleton<ILicenceDialogService, LicenceDialogService>()
            .AddSingleton<IMessageBoxService, MessageBoxService>()
            .AddSingleton<IClipboardService, ClipboardService>()
            .AddSingleton<INavigationService, NavigationService>()
            .AddSingleton<INavigationViewService, NavigationViewService>()
            .AddSingleton<IOKCancelDialogService, OKCancelDialogService>()
            .AddSingleton<IProgressDialogService, ProgressDialogService>()
            .AddSingleton<IWebWindowService, WebWindowService>()
            .AddSingleton<IApplicationService, ApplicationService>()
            .AddSingleton<IPageService, Services.PageService>()
            .AddSingleton<WindowService>()
            .AddSingleton<IWindowService>(provider => provider.GetRequiredService<WindowService>());

        // Hauptfenster und allgemeine Seiten
        services
            .AddSingleton<DataGridPage>()
            .AddSingleton<MainWindow>();
        // Resolving the concrete WindowService and IWindowService above yields one instance, so
        // pairs registered in ConfigureWindows are seen through the interface too.
        services.AddSingleton<MappingPage>();
        // Each IView registration binds a view model or options type to the control that displays
        // it.
        services
            .AddTransient<IView<RenewMappingOptions>, RebuildMappingView>()
            .AddTransient<IView<ImportIssuesViewModel>, ImportIssuesView>();

        // ASD
        services.AddSingleton<ASDPage>();

        // LBV
        services
            .AddTransient<IView<LehrerSelectViewModel>, LehrerSelectView>()
            .AddTransient<IView<StartUndAnzahlViewModel>, StartUndAnzahlView>()
            .AddTransient<BerichtsWindow>()
            .AddTransient<NachweisView>()
            .AddSingleton<LBVPage>();

        // UntStat
        services
            .AddSingleton<UntStatPage>()
            .AddTransient<UntStatBerichtWindow>()
            .AddWindow<UntStatBerichtViewModel, UntStatBerichtWindow>();

        // SchILD
        services
            .AddSingleton<SchILDPage>()
            .AddTransient<IView<JahrQuartalViewModel>, SelectJahrQuartalView>();

        // WebUntis
        services
            .AddSingleton<WebUntisPage>()
            .AddSingleton<WebUntisReportsPage>()
            .AddSingleton<WebUntisRuleEnginePage>()
            .AddSingleton<WebUntisStudentPage>();

        // Support
        services.AddTransient<SupportPage>();

        // Untis: Seite und die Fenster, die UntisViewModel über ShowWindow öffnet
        services
            .AddSingleton<UntisPage>()
            .AddTransient<IView<UntisEinstellungenViewModel>, UntisEinstellungenView>()
            .AddWindow<UntisDataViewModel, UntisDataWindow>()
            .AddWindow<UntisUnterrichteViewModel, UntisUnterrichteWindow>()
            .AddWindow<ZeitrasterFensterViewModel, UntisZeitrasterWindow>()
            .AddTransient<UntisCustomWindow>();
        // UntisCustomViewModel<T> is generic; the window service looks up each closed type.
        foreach (Type element in new[]
        {
            typeof(AbsenzViewModel), typeof(AbsenzgrundViewModel), typeof(AnrechnungViewModel),
            typeof(AnrechnungsgrundViewModel), typeof(BeschreibungViewModel), typeof(FerienViewModel),
            typeof(KlasseViewModel), typeof(KlausurViewModel), typeof(KurseinheitViewModel),
            typeof(PeriodeViewModel), typeof(SchülergruppeViewModel), typeof(StundeFreiViewModel),
            typeof(UnterrichtsfolgeViewModel), typeof(UnterrichtsgruppeViewModel),
            typeof(VeranstaltungViewModel), typeof(VertretungViewModel),
        })
        {
            // Sixteen closed types, for example UntisCustomViewModel<KlasseViewModel>, all map to
            // the one transient UntisCustomWindow. Several WindowMapping singletons exist, so only
            // resolving IEnumerable<WindowMapping> returns all of them; a single resolve returns
            // the last.
            services.AddSingleton(new WindowMapping(typeof(UntisCustomViewModel<>).MakeGenericType(element), typeof(UntisCustomWindow)));
        }

        // Einstellungen und der Dialog des Update-Dienstes (MsiUpdateService, registriert in ZALVOTRO.UntisTool)
        services
            .AddSingleton<ISettingsService, Services.SettingsService>()
            .AddTransient<IView<UpdateViewModel>, UpdateView>();
    }

    /// <summary>
    /// Receives the built provider, so it can resolve the WindowService singleton; both window
    /// types are also registered as transient in ConfigureServices.
    /// </summary>
    private static void ConfigureWindows(IServiceProvider provider)
    {
        provider.GetRequiredService<WindowService>()
            .Register<BerichtViewModel, BerichtsWindow>()
            .Register<NachweisViewModel, NachweisView>();
    }

    protected override void OnStartup(StartupEventArgs e)
    {
        // Runs the base first so the Startup event fires before the custom setup.
        base.OnStartup(e);

        // Makes every element default to the current culture instead of WPF's en-US, so bound
        // numbers and dates format locally, for example 1.5 shown as "1,5" under German. It runs
        // before the main window is created.
        FrameworkElement.LanguageProperty.OverrideMetadata(
            typeof(FrameworkElement),
            new FrameworkPropertyMetadata(XmlLanguage.GetLanguage(CultureInfo.CurrentCulture.IetfLanguageTag)));

        // Einstellungsseiten
        OptionWindow.Pages.Add("Allgemein", "/Views/Settings/CommonSettingsView.xaml");
        // Keys are added in display order; a key containing a backslash follows the key for its
        // parent entry.
        OptionWindow.Pages.Add("ASD Konverter", "/Modul/ASD/Views/ASDSettingsPage.xaml");
        OptionWindow.Pages
            .Add("LBV-Mehrarbeitsdruck", "/Modul/LBV/Views/Settings/LBVSettingsView.xaml")
            .Add("LBV-Mehrarbeitsdruck\\Teilzeit-Berechnung", "/Modul/LBV/Views/Settings/LBVSettingsTeilzeitView.xaml")
            .Add("LBV-Mehrarbeitsdruck\\PDF-Dokument", "/Modul/LBV/Views/Settings/LBVSettingsPDFView.xaml");
        OptionWindow.Pages.Add("E-Mail", "/Views/Settings/MailSettingsView.xaml");
        OptionWindow.Pages.Add("UntStat Konverter", "/Modul/UntStat/Views/UntStatSettingsPage.xaml");
        OptionWindow.Pages
            .Add("SchILD-NRW", "/Modul/SchILD/Views/SchildSettingsView.xaml")
            .Add("SchILD-NRW\\Kurs 42", "/Modul/SchiLD/Views/SchildKurs42SettingsView.xaml");
        OptionWindow.Pages
            .Add("Untis", "/Views/Settings/UntisSettingsView.xaml")
            .Add("Untis\\Multiuser", "/Views/Settings/UntisMultiUserSettingsView.xaml")
            .Add("Untis\\Export", "/Views/Settings/UntisExportSettingsView.xaml");

        // The host starts before the window is shown, and the Exit handler is attached only after
        // that start, so OnExit always pairs with a launched host.
        _app.OnLaunched();

        Exit += (_, _) =>
        {
            _app.OnExit();
        };

        // MainWindow is a singleton; resolving it injects MainViewModel, and its property
        // initializers can call App.GetService because Current is already this App.
        _app.ServiceProvider.GetRequiredService<MainWindow>().Show();
    }
}
