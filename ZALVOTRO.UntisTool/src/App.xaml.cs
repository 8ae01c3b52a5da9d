using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text;
using System.Threading.Tasks;

using CommunityToolkit.Mvvm.DependencyInjection;
using CommunityToolkit.Mvvm.Messaging;

using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.Hosting;
using Microsoft.Extensions.Logging;
using Microsoft.Win32;

using ZALVOTRO.ComponentModel.MVVM;
using ZALVOTRO.ComponentModel.MVVM.Services;
using ZALVOTRO.Contracts.ComponentModel.MVVM.Services;
using ZALVOTRO.Extensions.Logging;
using ZALVOTRO.Extensions.Settings;
using ZALVOTRO.Extensions.Storage;
using ZALVOTRO.School.Untis;
using ZALVOTRO.School.WebUntis.Platform;
using ZALVOTRO.Text.CSV;
using ZALVOTRO.UI.Contracts.Services;
using ZALVOTRO.UI.Services;
using ZALVOTRO.UntisTool.Contracts.Services;
using ZALVOTRO.UntisTool.Messages;
using ZALVOTRO.UntisTool.Models;
using ZALVOTRO.UntisTool.Modul.ASD.Models;
using ZALVOTRO.UntisTool.Modul.ASD.Services;
using ZALVOTRO.UntisTool.Modul.ASD.ViewModels;
using ZALVOTRO.UntisTool.Modul.LBV.Models;
using ZALVOTRO.UntisTool.Modul.LBV.Services;
using ZALVOTRO.UntisTool.Modul.LBV.ViewModels;
using ZALVOTRO.UntisTool.Modul.SchILD.Models;
using ZALVOTRO.UntisTool.Modul.SchILD.Services;
using ZALVOTRO.UntisTool.Modul.SchILD.ViewModels;
using ZALVOTRO.UntisTool.Modul.Support.Services;
using ZALVOTRO.UntisTool.Modul.Support.ViewModels;
using ZALVOTRO.UntisTool.Modul.UntStat.Models;
using ZALVOTRO.UntisTool.Modul.UntStat.Services;
using ZALVOTRO.UntisTool.Modul.UntStat.ViewModels;
using ZALVOTRO.UntisTool.Modul.WebUntis.Models;
using ZALVOTRO.UntisTool.Modul.WebUntis.Services;
using ZALVOTRO.UntisTool.Modul.WebUntis.Services.Evaluation;
using ZALVOTRO.UntisTool.Modul.WebUntis.Services.Factorys;
using ZALVOTRO.UntisTool.Modul.WebUntis.ViewModels;
using ZALVOTRO.UntisTool.Modul.Untis.ViewModels;
using ZALVOTRO.UntisTool.Services;
using ZALVOTRO.UntisTool.Services.Update;
using ZALVOTRO.UntisTool.ViewModels;

namespace ZALVOTRO.UntisTool;

/// <summary>
/// Interaktionslogik für "App.xaml"
/// </summary>
public partial class App : IRecipient<LicenceChangedMessage>
{
  private readonly IHost _host;

  /// <summary>
  /// Initialisiert eine neue Instanz der <see cref="App"/>-Klasse.
  /// </summary>
  /// <param name="configureIndividualServices">Eine Aktion zur Konfiguration von einzelnen Diensten, die dem Dienstcontainer hinzugefügt werden sollen.</param>
  /// <param name="postBuildAction">Eine optionale Aktion, die nach dem Erstellen des Hosts ausgeführt wird.</param>
  public App(Action<HostBuilderContext, IServiceCollection> configureIndividualServices, Action<IServiceProvider>? postBuildAction = null)
  {
    // Hinweis für MetaTool: Hier können Sie die systemweite Kultur ändern.
    SetCulture(new CultureInfo("de-DE"));

    // Registering for all IRecipient interfaces before the host exists means a
    // LicenceChangedMessage sent during host construction reaches Receive while ServiceProvider is
    // still unset, so licence changes should only be sent after the constructor has returned.
    WeakReferenceMessenger.Default.RegisterAll(this);
    // This switch lifts the type restriction that DataSet and DataTable apply when reading
    // serialized data. It is process-wide and must be set before any such data is read.
    AppContext.SetSwitch("Switch.System.Data.AllowArbitraryDataSetTypeInstantiation", true);
    // Registering the code pages provider makes legacy single-byte and OEM encodings available
    // through Encoding.GetEncoding on .NET. Without it, requesting such an encoding throws.
    Encoding.RegisterProvider(CodePagesEncodingProvider.Instance);
    // Generation 0 moves files before any configuration or settings source is read, so providers
    // built below already see the migrated layout.
    UpdateToNextGeneration(0); // Spezielle Aktualisierung für Generation 0
    // Baue den Host
    _host = Host
      .CreateDefaultBuilder()
      // Verwende Konfigurationsdatei aus canonischem Anwendungsverzeichnis
      .UseContentRoot(AppContext.BaseDirectory)
      .ConfigureAppConfiguration(ConfigureAppConfiguration)
      // Log-Dateien ablegen
      .ConfigureLogging(ConfigureLogging)
      // Basis-Dienste einrichten
      .ConfigureServices(ConfigureServices)
      // Dienste aus der App-Schicht registrieren
      .ConfigureServices(configureIndividualServices)
      // Anwendungseinstellungen einrichten
      .ConfigureSettings(ConfigureSettings)
      .Build();

    // Aktionen nach dem Bauen des Hosts ausführen
    postBuildAction?.Invoke(_host.Services);
    // Dienstanbieter für Community Toolkit MVVM konfigurieren
    Ioc.Default.ConfigureServices(_host.Services);
    // Runs after Ioc.Default is configured, so anything done for this generation can resolve
    // services.
    UpdateToNextGeneration(9); // Spezielle Aktualisierung für Generation 9
  }

  /// <summary>
  /// Wandelt eine Auflistung von Befehlszeilenargumenten in eine von <see cref="ConfigurationBuilder"/>
  /// akzeptierte für Kommandozeilenargumente um.
  /// </summary>
  /// <param name="args">Die umzuwandelnden Befehlszeilenargumente.</param>
  /// <returns>Die umgewandelten Befehlszeilenargumente.</returns>
  /// <exception cref="ArgumentNullException">Der Parameter <paramref name="args"/> darf nicht <see langword="null"/> sein.</exception>
  /// <remarks>
  /// Diese Methode stellt eine Kommandozeilenkompatibilitätsschicht bereit. Durch diese ist es möglich,
  /// einen Schrägstrich-Präfix als Alternative anzubieten.
  /// </remarks>
  public static string[] GetConfigurationArgs(IEnumerable<string> args)
  {
    // A null sequence throws here. An empty sequence yields an empty array.
    ArgumentNullException.ThrowIfNull(args);
    // Each argument is split on CR and LF, and the pieces are trimmed with empty ones dropped. A
    // leading slash is then rewritten to a double dash, so "/Key=Value" becomes "--Key=Value" and
    // "a\r\n/b" becomes ["a", "--b"]. Only the first slash is replaced.
    return
    [
      .. args
      .SelectMany(arg => arg.Split(['\r', '\n'], StringSplitOptions.RemoveEmptyEntries | StringSplitOptions.TrimEntries))
      .Select(arg => arg.StartsWith('/') ? $"--{arg.AsSpan(1)}" : arg)
    ];
  }

  /// <summary>
  /// Later sources override earlier ones: the required defaults, then the optional
  /// appsettings.json, then the command line. A missing appsettings.default.json makes Build throw.
  /// The last in-memory source starts empty and ranks highest, so values written there at runtime
  /// win over the files.
  /// </summary>
  private void ConfigureAppConfiguration(HostBuilderContext context, IConfigurationBuilder builder) =>
    builder
      // Konfiguration aus canonischem application data directory
      .SetBasePath(AppContext.BaseDirectory)
      .AddJsonFile(Path.Combine(AppContext.BaseDirectory, "appsettings.default.json"), optional: false)
      .AddJsonFile(Path.Combine(AppContext.BaseDirectory, "appsettings.json"), optional: true)
      .AddCommandLine([.. GetConfigurationArgs(Environment.GetCommandLineArgs().Skip(1))])
      .AddInMemoryCollection();

  /// <summary>
  /// The default providers are cleared, so the file logger is the only log sink. Console and debug
  /// output stay silent.
  /// </summary>
  private void ConfigureLogging(HostBuilderContext context, ILoggingBuilder builder) =>
    builder
      .ClearProviders()
      // Log-Dateien in angegebenem Zustellungspfad oder im Temp-Verzeichnis ablegen
      .AddFileLogger();

  /// <summary>
  /// Almost every type is a singleton, so a view model keeps its state for the life of the process.
  /// BerichtViewModel, NachweisViewModel, UntStatBerichtViewModel and the Untis data windows are
  /// transient and give a fresh instance on each resolve.
  /// </summary>
  private void ConfigureServices(HostBuilderContext context, IServiceCollection services)
  {
    // Two different types named StudentGroupService are registered below, one from the Services
    // namespace and one from the WebUntis Factorys namespace. The qualified names keep them apart,
    // so they should not be shortened to a bare name.
    services
      // Standarddienste
      .AddSingleton<IStoragePathProvider, AppStoragePathProvider>()
      .AddSingleton<StorageService>()
      .AddSingleton<ILookupRepository, LookupRepository>()
      .AddSingleton<IApplicationInfoService, AssemblyApplicationInfoService>()
      .AddSingleton<IViewDialogService, ViewDialogService>()
      // Anwendungsdienste
      .AddSingleton<UntisService>()
      .AddSingleton<StundenplanImportService>()
      .AddSingleton<LastFileService>()
      .AddSingleton<MappingService>()
      .AddSingleton<LookupService>()
      .AddSingleton<MailService>()
      .AddSingleton<LicenceService>()
      .AddSingleton<HelpService>()
      .AddSingleton<StundenplanMessageBridge>()
      .AddSingleton<Services.StudentGroupService>()
      // Anwendungsdatenmodel
      .AddSingleton<Stundenplan>()
      // Anwendungsansichtsmodelle
      .AddSingleton<MainViewModel>()
      .AddSingleton<StartViewModel>();

    // The string argument selects the configuration section a settings type binds to, for example
    // "Untis" or "Mail". Without it, UserSettings binds to the section named after its type,
    // "UserSettings".
    services
      .AddSettings<UserSettings>()
      .AddSettings<UntisSettings>("Untis")
      .AddSettings<CSVFileSettings>("Export")
      .AddSettings<MailSettings>("Mail");
    // Binding to the empty path maps AppSettings against the configuration root, not a subsection.
    services
      .AddOptions<AppSettings>()
      .BindConfiguration("");
    // Update über das MSI-Installationsprogramm, Optionen aus dem Abschnitt "Update"
    services.AddMsiUpdateService(context.Configuration.GetSection("Update").Get<UpdateOptions>()
      ?? throw new InvalidOperationException("Der Abschnitt \"Update\" fehlt in der Konfiguration."));
    // Registrierung der ViewModels
    services
      .AddSingleton<DataGridViewModel>()
      .AddSingleton<MappingViewModel>()
      .AddSingleton<AnrechnungsgründeMapplingListViewModel>()
      .AddSingleton<AbsenzgründeMappingListViewModel>()
      .AddSingleton<LehrkräfteMappingListViewModel>()
      .AddSingleton<KlassenMappingListViewModel>()
      .AddSingleton<FächerMappingListViewModel>()
      .AddSingleton<KlausurenMappingListViewModel>()
      .AddSingleton<RäumeMappingListViewModel>();
    // Registrierung der Dienste des ASD-Moduls
    services
      .AddSingleton<ASDSessionContext>()
      .AddSingleton<ASDService>();
    // Registrierung der ViewModels des ASD-Moduls
    services
      .AddSingleton<ASDLehrkräfteMappingListViewModel>()
      .AddSingleton<ASDFächerMappingListViewModel>()
      .AddSingleton<ASDKlassenMappingListViewModel>()
      .AddSingleton<ASDAnrechnungsgründeMapplingListViewModel>()
      .AddSingleton<ASDLehrerTxtListViewModel>()
      .AddSingleton<ASDUVDListViewModel>()
      .AddSingleton<ASDViewModel>();
    // Registrierung der Einstellungen des ASD-Modul
    services.AddSettings<ASDSettings>("ASD");
    // Registrierung der Dienste des LBV-Moduls
    services
      .AddSingleton<LBVSessionContext>()
      .AddSingleton<LBVService>()
      .AddSingleton<LehrkraftService>()
      .AddSingleton<PDFService>()
      .AddSingleton<NachweisService>()
      .AddSingleton<BerichtDruckService>()
      .AddSingleton<BerichtMailService>();
    // Registrierung der ViewModels des LBV-Moduls
    services
      .AddSingleton<LBVLehrkräfteMappingListViewModel>()
      .AddSingleton<LBVFächerMappingListViewModel>()
      .AddSingleton<LBVKlausurenMappingListViewModel>()
      .AddTransient<BerichtViewModel>()
      .AddTransient<NachweisViewModel>()
      .AddSingleton<LBVViewModel>();
    // Registrierung der Einstellungen des LBV-Moduls
    services.AddSettings<LBVSettings>("LBV");
    // Registrierung der Dienste des UntStat-Moduls
    services
      .AddSingleton<UntStatSessionContext>()
      .AddSingleton<UntStatService>()
      .AddSingleton<UntStatPdfService>();
    // Registrierung der ViewModels des UntStat-Moduls
    services
      .AddSingleton<UntStatLehrkräfteMappingListViewModel>()
      .AddSingleton<UntStatFächerMappingListViewModel>()
      .AddSingleton<UntStatKlassenMappingListViewModel>()
      .AddSingleton<UntStatRäumeMappingListViewModel>()
      .AddSingleton<UntStatAbsenzgründeMappingListViewModel>()
      .AddSingleton<UntStatViewModel>()
      .AddTransient<UntStatBerichtViewModel>();
    // Registrierung der Einstellungen des UntStat-Moduls
    services.AddSettings<UntStatSettings>("UntStat");
    // Registrierung der Dienste des SchILD-Moduls
    services
      .AddSingleton<Kurs42Service>()
      .AddSingleton<SchildService>();
    // Registrierung der ViewModels des SchILD-Moduls
    services
      .AddSingleton<SchILDViewModel>();
    // Registrierung der Einstellungen des SchILD-Moduls
    services.AddSettings<SchildSettings>("SchILD");
    // Registrierung der Dienste des WebUntis-Moduls
    services
      .AddSingleton<PlatformService>(_ => new("<app-id>", "<app-secret>"))
      .AddSingleton<WebUntisService>();
    // Registrierung der ViewModels des WebUntis-Moduls
    services
      .AddSingleton<WebUntisViewModel>()
      .AddSingleton<WebUntisStudentViewModel>()
      .AddSingleton<WebUntisRuleEngineViewModel>()
      .AddSingleton<WebUntisReportsViewModel>();
    // Registrierung der Dienste des WebUntis-Moduls
    services
      .AddSingleton<SchoolEvaluationContextFactory>()
      .AddSingleton<AbsenceEvaluationOrchestrator>()
      .AddSingleton<AbsenceService>()
      .AddSingleton<AbsenceEvaluationService>()
      .AddSingleton<ExamService>()
      .AddSingleton<ExamConflictEvaluator>()
      .AddSingleton<Modul.WebUntis.Services.Factorys.StudentGroupService>()
      .AddSingleton<SubjectService>()
      .AddSingleton<SubjectSummaryService>()
      .AddSingleton<StudentService>()
      .AddSingleton<RuleService>();
    // Registrierung der Einstellungen des WebUntis-Moduls
    services.AddSettings<WebUntisSettings>("WebUntis");
    // Registrierung der Dienste des Support-Moduls
    services
      .AddSingleton<SupportService>();
    // Registrierung der ViewModels des Support-Moduls
    services
      .AddSingleton<SupportViewModel>();
    // Registrierung der ViewModels der Untis-Datenansicht; die Fenster holt IWindowService aus dem Container
    services
      .AddSingleton<UntisViewModel>()
      .AddTransient<UntisDataViewModel>()
      .AddTransient<UntisUnterrichteViewModel>()
      .AddTransient<ZeitrasterFensterViewModel>()
      .AddTransient(typeof(UntisCustomViewModel<>));
  }

  /// <summary>
  /// Sources are layered the same way as the app configuration: the shared defaults are required,
  /// then the optional shared file, then the per-user file, then the command line on top.
  /// </summary>
  private void ConfigureSettings(HostBuilderContext context, ISettingBuilder builder)
  {
    // The configured path may contain environment variables such as %AppData%, which are expanded
    // below, so each Windows user gets a separate file.
    string settingsFolder = context.Configuration["UserSettingsFile"]
      ?? @"%AppData%\ZALVOTRO\ZALVOTRO_Untis_Tool\usersettings.json";

    builder
        .AddJsonFile(Path.Combine(AppContext.BaseDirectory, "usersettings.default.json"), optional: false, readOnly: true)
        .AddJsonFile(Path.Combine(AppContext.BaseDirectory, "usersettings.json"), optional: true, readOnly: true)
        .AddJsonFile(Environment.ExpandEnvironmentVariables(settingsFolder), optional: true, readOnly: false)
      .AddCommandLine(GetConfigurationArgs(Environment.GetCommandLineArgs().Skip(1)));
  }

  /// <summary>
  /// Ruft den konfigurierten Anwendungsdienstanbieter ab.
  /// </summary>
  /// <value>
  /// Der Anwendungsdienstanbieter.
  /// </value>
  public IServiceProvider ServiceProvider => _host.Services;

  /// <summary>
  /// Bearbeitet die Nachricht über das aktualisierte Lizenzierungsobjekts für <see cref="App"/>.
  /// </summary>
  /// <param name="message">Das Nachrichtenobjekt mit dem aktualisierten Lizenzierungsobjekt.</param>
  /// <exception cref="ArgumentNullException">Der Parameter <paramref name="message"/> darf nicht <see langword="null"/> sein.</exception>
  public void Receive(LicenceChangedMessage message)
  {
    // A null message throws. A message whose Licence is null is ignored and leaves the current
    // settings unchanged.
    ArgumentNullException.ThrowIfNull(message);
    if (message.Licence is not null)
      ServiceProvider.GetRequiredService<ISettingsService>().LicenceChanged(message.Licence);
  }

  /// <summary>
  /// Legt die systemweite Kultur auf die gewünschte Kultur fest.
  /// </summary>
  /// <param name="culture">Die neue Kultur der Anwendung.</param>
  private static void SetCulture(System.Globalization.CultureInfo culture)
  {
    // The default-thread properties cover threads created later, including the thread pool. The
    // current-thread properties cover the calling thread, which already exists and would otherwise
    // keep its old culture.
    System.Globalization.CultureInfo.DefaultThreadCurrentCulture = culture;
    System.Globalization.CultureInfo.DefaultThreadCurrentUICulture = culture;
    System.Globalization.CultureInfo.CurrentCulture = culture;
    System.Globalization.CultureInfo.CurrentUICulture = culture;
  }

  /// <summary>
  /// Diese Methode wird aufgerufen, wenn die Anwendung geschlossen wird.
  /// </summary>
  public void OnExit()
  {
    // Speichert die Anwendungseinstellungen
    _host.Services.GetRequiredService<ISettings>().Save();
    // Speichert die letzte Datei
    _host.Services.GetRequiredService<StorageService>().Save();
    // Informiert über Programmende
    LogProgramEnded(_host.Services.GetRequiredService<ILogger<AppDomain>>());
  }

  /// <summary>
  /// Diese Methode wird aufgerufen, wenn die Anwendung gestartet wird.
  /// </summary>
  public void OnLaunched()
  {
    // Informiert über Programmstart
    LogProgramStarted(_host.Services.GetRequiredService<ILogger<AppDomain>>());
    // Stundenplan-Integration: WebUntis-Bridge-Dispatcher zur Hauptanwendung verbinden
    _host.Services.GetRequiredService<StundenplanMessageBridge>();
    // Lädt eine evtl. zuvor geöffnete Datei in das Model
    var storageService = _host.Services.GetRequiredService<StorageService>();
    // The resolver has to be in place before Load, or stored rule data is read without the type
    // information RuleService supplies.
    storageService.DefaultJsonTypeInfoResolver = RuleService.GetTypeInfoResolver();
    storageService.Load();
  }

  /// <summary>
  /// Wird beim Auftreten einer unbehandelten Ausnahme aufgerufen.
  /// </summary>
  /// <param name="e">Die unbehandelte Ausnahme.</param>
  /// <exception cref="ArgumentNullException">Der Parameter <paramref name="e"/> darf nicht <see langword="null"/> sein.</exception>
  public bool OnUnhandledException(Exception e)
  {
    (bool isWarning, string message) = LogAndBuildMessage(e);
    // The box is shown for warnings and for critical errors alike. The caller decides from the
    // returned flag whether the application goes on.
    _host.Services.GetRequiredService<IMessageBoxService>().Warning(message);
    return isWarning;
  }

  /// <summary>
  /// Wird beim Auftreten einer unbehandelten Ausnahme aufgerufen.
  /// </summary>
  /// <param name="e">Die unbehandelte Ausnahme.</param>
  /// <exception cref="ArgumentNullException">Der Parameter <paramref name="e"/> darf nicht <see langword="null"/> sein.</exception>
  public async Task<bool> OnUnhandledExceptionAsync(Exception e)
  {
    (bool isWarning, string message) = LogAndBuildMessage(e);
    // ConfigureAwait(true) resumes on the captured context, normally the UI thread, after the box
    // closes.
    await _host.Services.GetRequiredService<IMessageBoxService>().WarningAsync(message).ConfigureAwait(true);
    return isWarning;
  }

  /// <summary>
  /// Protokolliert die angegebene Ausnahme und erstellt die anzuzeigende Meldung.
  /// </summary>
  /// <param name="e">Die auszuwertende Ausnahme.</param>
  /// <returns>
  /// Ein <see cref="ValueTuple{bool, string}"/> mit einem Wert, der angibt, ob es sich bei der Fehlermeldung um eine Warnung oder
  /// um einen Fehlerbericht handelt zusammen der Ausnahmenachricht.
  /// </returns>
  /// <exception cref="ArgumentNullException">Der Parameter <paramref name="e"/> darf nicht <see langword="null"/> sein.</exception>
  private (bool isWarning, string message) LogAndBuildMessage(Exception? e)
  {
    // Even though the parameter is nullable, a null exception throws ArgumentNullException before
    // anything is logged.
    ArgumentNullException.ThrowIfNull(e);
    ILogger<AppDomain> logger = _host.Services.GetRequiredService<ILogger<AppDomain>>();
    // Only System.ComponentModel.WarningException counts as recoverable. Every other exception
    // type is logged as critical.
    bool isWarning = e is System.ComponentModel.WarningException;

    if (isWarning)
    {
      logger.LogWarning(e, "WarningException captured in application global handler.");
    }
    else
    {
      logger.LogCritical(e, "Unhandled exception occurred. Application will terminate.");
    }

    StringBuilder messageBuilder = new();

    messageBuilder.Append(e.Message);

    // Inner messages are joined with a blank line between them. For an outer "A" with inner "B",
    // the result is "A", an empty line, then "B".
    for (var innerException = e.InnerException; innerException is not null; innerException = innerException.InnerException)
    {
      _ = messageBuilder.AppendLine().AppendLine();
      _ = messageBuilder.Append(innerException.Message);
    }

    return (isWarning, messageBuilder.ToString());
  }

  /// <summary>
  /// Führt spezielle Aktualisierungsaktion basierend auf dem angegebenen Zustand aus.
  /// </summary>
  /// <param name="state">Der Zustand, der die auszuführende Aktualisierung bestimmt.</param>
  public static void UpdateToNextGeneration(int state)
  {
    if (state == 0)
    {
      // Any failure here is ignored, so a blocked migration never stops startup.
      try
      {
        // Make root folder and migrate settings if exists in user's AppData\ZALVOTRO
        const string filename = @"ZALVOTRO-Untis-Tool.put";
        // The file is moved only when it exists in the old folder and not yet in the new one. This
        // makes the step repeatable and keeps a copy already in the new folder from being
        // overwritten.
        var basePath = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData), "ZALVOTRO");
        var appPath = Path.Combine(basePath, "ZALVOTRO_Untis_Tool");
        if (File.Exists(Path.Combine(basePath, filename)) && !File.Exists(Path.Combine(appPath, filename)))
        {
          if (!Directory.Exists(appPath))
            _ = Directory.CreateDirectory(appPath);
          File.Move(Path.Combine(basePath, filename), Path.Combine(appPath, filename));
        }
      }
      catch (Exception)
      { }
    }
  }

  /// <summary>
  /// Event ID 1 marks the start, and ID 2 marks the end.
  /// </summary>
  [LoggerMessage(
    EventId = 1,
    Level = LogLevel.Information,
    Message = """
      --------- Programm gestartet! ---------
      """
    )]
  private static partial void LogProgramStarted(ILogger logger);

  [LoggerMessage(
    EventId = 2,
    Level = LogLevel.Information,
    Message = """
      --------- Programm beendet! ---------
      """
    )]
  private static partial void LogProgramEnded(ILogger logger);
}
