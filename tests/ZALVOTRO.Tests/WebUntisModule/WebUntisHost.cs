using System.Globalization;
using Microsoft.Extensions.DependencyInjection;
using ZALVOTRO.Extensions.Settings;
using ZALVOTRO.Extensions.Storage;
using ZALVOTRO.School.Untis;
using ZALVOTRO.School.WebUntis.Platform;
using ZALVOTRO.Stubs.WebUntisPlatform;
using ZALVOTRO.UntisTool.Modul.WebUntis.Models;
using ZALVOTRO.UntisTool.Modul.WebUntis.Services;
using ZALVOTRO.UntisTool.Modul.WebUntis.Services.Evaluation;
using ZALVOTRO.UntisTool.Modul.WebUntis.Services.Factorys;
using ZALVOTRO.UntisTool.Modul.WebUntis.ViewModels;

namespace ZALVOTRO.Tests.WebUntisModule;

/// <summary>
/// Das WebUntis-Modul, wie 013 App es registriert: der Beispielplan aus tests/data/untis, der
/// Benutzerdatenspeicher in einer Datei (Resolver vor dem Laden, wie App.OnLaunched) und die
/// WebUntis-URL-Einstellung auf den Stand-in-Server.
/// </summary>
internal sealed class WebUntisHost : IDisposable
{
    public static readonly string SampleData = Path.Combine(AppContext.BaseDirectory, "data", "webuntis", "platform.json");
    private static readonly string PlanDir = Path.Combine(AppContext.BaseDirectory, "data", "untis");

    private readonly ServiceProvider _services;

    /// <param name="url">Die WebUntis-URL; ohne Angabe der Stand-in-Server mit den Beispieldaten.</param>
    /// <param name="storageFile">Die Benutzerdatendatei; ohne Angabe eine neue.</param>
    public WebUntisHost(string? url = null, string? storageFile = null)
    {
        CultureInfo.CurrentCulture = CultureInfo.CurrentUICulture = new CultureInfo("de-DE");
        url ??= Server.Start(SampleData, 0);
        StorageFile = storageFile ?? Path.Combine(Path.GetTempPath(), $"zalvotro-webuntis-{Guid.NewGuid():N}.json");

        var plan = new Stundenplan();
        plan.Import(PlanDir, UntisProgram.MasterFileName);

        _services = new ServiceCollection()
            .AddLogging()
            .AddSingleton<IStoragePathProvider>(new FilePathProvider(StorageFile))
            .AddSingleton<StorageService>()
            .AddSingleton(plan)
            .AddSingleton<ISetting<WebUntisSettings>>(new WebUntisSetting(new WebUntisSettings { URL = url, TenantID = "4711", Schoolname = "Demo-Schule", OIDC_Secret = "oidc-secret" }))
            // wie App.ConfigureServices
            .AddSingleton<PlatformService>(_ => new("<app-id>", "<app-secret>"))
            .AddSingleton<WebUntisService>()
            .AddSingleton<WebUntisStudentViewModel>()
            .AddSingleton<WebUntisRuleEngineViewModel>()
            .AddSingleton<SchoolEvaluationContextFactory>()
            .AddSingleton<AbsenceEvaluationOrchestrator>()
            .AddSingleton<AbsenceService>()
            .AddSingleton<AbsenceEvaluationService>()
            .AddSingleton<ExamService>()
            .AddSingleton<ExamConflictEvaluator>()
            .AddSingleton<StudentGroupService>()
            .AddSingleton<SubjectService>()
            .AddSingleton<SubjectSummaryService>()
            .AddSingleton<StudentService>()
            .AddSingleton<RuleService>()
            .BuildServiceProvider();

        var storage = Get<StorageService>();
        storage.DefaultJsonTypeInfoResolver = RuleService.GetTypeInfoResolver();
        storage.Load();
    }

    public PlatformServer Server { get; } = new();

    public string StorageFile { get; }

    public T Get<T>() where T : notnull => _services.GetRequiredService<T>();

    /// <summary>
    /// Die Schülerseite, wie WPF sie bindet: das Abonnieren von PropertyChanged aktiviert sie.
    /// </summary>
    public WebUntisStudentViewModel StudentPage()
    {
        var page = Get<WebUntisStudentViewModel>();
        page.PropertyChanged += (_, _) => { };
        return page;
    }

    public void Dispose()
    {
        _services.Dispose();
        Server.Dispose();
    }

    private sealed class FilePathProvider(string path) : IStoragePathProvider
    {
        public string GetFilePath() => path;
    }

    private sealed class WebUntisSetting(WebUntisSettings value) : ISetting<WebUntisSettings>
    {
        public WebUntisSettings Value => value;
        object? ISetting.Value => value;
        public bool Loaded => true;
        public string Name => "WebUntis";
    }
}
