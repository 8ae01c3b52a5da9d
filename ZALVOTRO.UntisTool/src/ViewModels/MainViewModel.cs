using CommunityToolkit.Mvvm.ComponentModel;
using CommunityToolkit.Mvvm.Input;
using CommunityToolkit.Mvvm.Messaging;
using Microsoft.Extensions.Logging;

using ZALVOTRO.ComponentModel.MVVM;
using ZALVOTRO.Extensions.Settings;
using ZALVOTRO.School.Untis;
using ZALVOTRO.UI.Contracts.Navigation;
using ZALVOTRO.UI.Contracts.Services;
using ZALVOTRO.UI.Services.Navigation;
using ZALVOTRO.UntisTool.Contracts.Services;
using ZALVOTRO.UntisTool.Messages;
using ZALVOTRO.UntisTool.Models;
using ZALVOTRO.UntisTool.Modul.ASD.ViewModels;
using ZALVOTRO.UntisTool.Modul.LBV.ViewModels;
using ZALVOTRO.UntisTool.Modul.SchILD.ViewModels;
using ZALVOTRO.UntisTool.Modul.Support.ViewModels;
using ZALVOTRO.UntisTool.Modul.UntStat.ViewModels;
using ZALVOTRO.UntisTool.Modul.WebUntis.ViewModels;
using ZALVOTRO.UntisTool.Services;

namespace ZALVOTRO.UntisTool.ViewModels;

/// <summary>
/// Das ViewModel des Hauptfensters: Lizenzprüfung beim Start, Navigation zur Startseite,
/// Periodenauswahl und die Befehle des Menübands.
/// </summary>
public sealed partial class MainViewModel
    : ObservableActiveRecipient,
      IRecipient<PlanStatusChangedMessage>,
      IRecipient<PlanPeriodeChangedMessage>,
      IRecipient<NavigateToShellMessage>
{
    private readonly LicenceService _licenceService;
    private readonly IUpdateService _updateService;
    private readonly ISettingsService _settingsService;
    private readonly IApplicationService _applicationService;
    private readonly ISetting<UserSettings> _userSettings;
    private readonly Stundenplan _plan;
    private readonly ILogger<MainViewModel> _logger;

    /// <summary>
    /// Die möglichen Startseiten; <see cref="UserSettings.Startseite"/> ist der Index in diese Liste.
    /// </summary>
    public static IReadOnlyList<Type> Startseiten { get; } =
    [
        typeof(MappingViewModel),
        typeof(ASDViewModel),
        typeof(LBVViewModel),
        typeof(UntStatViewModel),
        typeof(SchILDViewModel),
        typeof(WebUntisViewModel),
        typeof(SupportViewModel),
    ];

    /// <summary>
    /// Erzeugt das ViewModel des Hauptfensters.
    /// </summary>
    public MainViewModel(
        INavigationService navigationService,
        INavigationViewService navigationViewService,
        StartViewModel startViewModel,
        LicenceService licenceService,
        IUpdateService updateService,
        ISettingsService settingsService,
        IApplicationService applicationService,
        ISetting<UserSettings> userSettings,
        Stundenplan plan,
        ILogger<MainViewModel> logger)
    {
        NavigationService = navigationService;
        NavigationViewService = navigationViewService;
        StartViewModel = startViewModel;
        _licenceService = licenceService;
        _updateService = updateService;
        _settingsService = settingsService;
        _applicationService = applicationService;
        _userSettings = userSettings;
        _plan = plan;
        _logger = logger;

        // Jede Navigation wird den Seiten gemeldet, z. B. damit offene Zellbearbeitungen enden.
        NavigationService.Navigated += OnNavigated;
    }

    /// <summary>
    /// Der Navigationsdienst des Seitenrahmens.
    /// </summary>
    public INavigationService NavigationService { get; }

    /// <summary>
    /// Der Navigationsdienst des Menübands.
    /// </summary>
    public INavigationViewService NavigationViewService { get; }

    /// <summary>
    /// Das ViewModel der Startseite (Dateibereich).
    /// </summary>
    public StartViewModel StartViewModel { get; }

    /// <summary>
    /// Die Perioden des Stundenplans.
    /// </summary>
    public ICollection<Periode> Perioden => _plan.Perioden;

    /// <summary>
    /// Die gewählte Periode des Stundenplans.
    /// </summary>
    public Periode? Periode
    {
        get => _plan.Periode;
        set => _plan.Periode = value;
    }

    /// <summary>
    /// Gibt an, ob ein Stundenplan geladen ist.
    /// </summary>
    public bool IsPlanActive => _plan.IsActive;

    /// <summary>
    /// Wird aufgerufen, wenn das Hauptfenster geladen ist: Lizenzprüfung (ohne gültige Lizenz
    /// wird das Programm beendet), Update-Prüfung im Hintergrund und Navigation zur Startseite.
    /// </summary>
    public async Task InitializeLoadedAsync()
    {
        if (!await _licenceService.LogInAsync().ConfigureAwait(true))
        {
            LogLicenceRefused(_logger);
            _applicationService.Shutdown();
            return;
        }

        _updateService.StartBackgroundCheck();
        NavigateToStartseite();
    }

    /// <summary>
    /// Navigiert zur Startseite aus den Benutzereinstellungen; ein unbekannter Index führt zur ersten.
    /// </summary>
    public void NavigateToStartseite()
    {
        int index = _userSettings.Value?.Startseite ?? 0;
        Type viewModelType = Startseiten[index >= 0 && index < Startseiten.Count ? index : 0];
        NavigationViewService.NavigateTo(viewModelType);
    }

    /// <inheritdoc />
    public void Receive(PlanStatusChangedMessage message)
    {
        OnPropertyChanged(nameof(IsPlanActive));
        OnPropertyChanged(nameof(Perioden));
        OnPropertyChanged(nameof(Periode));
        ReNewMappingCommand.NotifyCanExecuteChanged();
    }

    /// <inheritdoc />
    public void Receive(PlanPeriodeChangedMessage message) => OnPropertyChanged(nameof(Periode));

    /// <inheritdoc />
    public void Receive(NavigateToShellMessage message) => NavigateToStartseite();

    private void OnNavigated(object? sender, NavigatedEventArgs e)
        => Messenger.Send(CurrentViewModelChangedMessage.Empty);

    /// <summary>
    /// Ändert die Lizenz.
    /// </summary>
    [RelayCommand]
    private Task ChangeLicenceAsync() => _licenceService.ChangeLicenceAsync();

    /// <summary>
    /// Öffnet das Optionenfenster, wahlweise auf der angegebenen Seite.
    /// </summary>
    [RelayCommand]
    private void OpenSettings(string? optionPath) => _settingsService.OpenSettings(optionPath ?? string.Empty);

    /// <summary>
    /// Sucht auf Wunsch des Benutzers nach einem Update.
    /// </summary>
    [RelayCommand]
    private void CheckForUpdates() => _updateService.CheckForUpdatesManual();

    /// <summary>
    /// Öffnet die Hilfe.
    /// </summary>
    [RelayCommand]
    private Task HelpAsync() => HelpService.HelpAsync();

    /// <summary>
    /// Fordert die Zuordnungsseite auf, die Zuordnungen neu zu erstellen.
    /// </summary>
    [RelayCommand(CanExecute = nameof(IsPlanActive))]
    private void ReNewMapping() => Messenger.Send(new RequestReNewMappingMessage());

    [LoggerMessage(Level = LogLevel.Warning, Message = "Keine gültige Lizenz, das Programm wird beendet.")]
    private static partial void LogLicenceRefused(ILogger logger);
}
