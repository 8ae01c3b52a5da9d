/*
 * Coordinates the mapping page. It forwards the plan's periods to the view and owns a
 * MappingBereichSelection built from the static Bereiche list. It offers commands to export or
 * import the mapping file, renew the mapping and import student groups. Incoming messages raise
 * property changes or reload the selection, so the lists follow plan status and period changes.
 * Navigating in either hands off to the Klassen list page, when the page service knows one, or
 * activates the selection; navigating away deactivates it. Dispose first clears MappingSource,
 * which disposes the old items, and then disposes the selection.
 */
using CommunityToolkit.Mvvm.ComponentModel;
using CommunityToolkit.Mvvm.Input;
using CommunityToolkit.Mvvm.Messaging;
using Microsoft.Extensions.Logging;

using ZALVOTRO.Extensions.Storage;
using ZALVOTRO.ComponentModel.MVVM;
using ZALVOTRO.UI.Contracts;
using ZALVOTRO.UI.Contracts.Navigation;
using ZALVOTRO.UI.Contracts.Services;
using ZALVOTRO.UntisTool.Messages;
using ZALVOTRO.UntisTool.Services;

using ZALVOTRO.School.Untis;
using ZALVOTRO.UntisTool.Models;
using ZALVOTRO.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations;

namespace ZALVOTRO.UntisTool.ViewModels;

public sealed partial class MappingViewModel : ModulViewModel, IDisposable,
IRecipient<PlanStatusChangedMessage>, IRecipient<PlanPeriodeChangedMessage>, IRecipient<RequestReNewMappingMessage>
{
    private readonly MappingService _mappingService;
    private readonly IFileDialogService _fileDialogService;
    private readonly IViewDialogService _viewDialogService;
    private readonly StorageService _storageService;
    private readonly StudentGroupService _studentGroupService;
    private readonly INavigationService _navigationService;
    private readonly IPageService _pageService;
    private readonly Stundenplan _plan;


    /// <summary>
    /// Suggested file name for both the export and the import dialog.
    /// </summary>
    private const string MappingFileName = "ZALVOTRO-Untis-Tool.put";
    /// <summary>
    /// Filter in the dialog's "description|pattern" pair format: mapping files first, then all
    /// files.
    /// </summary>
    private const string MappingFileFilter = "Zuordnungsdatei (*.put)|*.put|Alle Dateien (*.*)|*.*";
    private const string MappingFileExt = ".put";


    /// <summary>
    /// Shared by all instances; each entry pairs a display label with the list view model type for
    /// that area, and the list is handed to the selection in the constructor.
    /// </summary>
    public static IReadOnlyList<MappingBereich> Bereiche
    {
        get;
    } =
    [
        new("Klassen", typeof(KlassenMappingListViewModel)),
        new("Lehrkräfte", typeof(LehrkräfteMappingListViewModel)),
        new("Räume", typeof(RäumeMappingListViewModel)),
        new("Fächer", typeof(FächerMappingListViewModel)),
        new("Anrechnungsgründe", typeof(AnrechnungsgründeMapplingListViewModel)),
        new("Absenzgründe", typeof(AbsenzgründeMappingListViewModel)),
        new("Klausuren", typeof(KlausurenMappingListViewModel)),
    ];


    public MappingViewModel(
        MappingService mappingService,
        IFileDialogService fileDialogService,
        IViewDialogService viewDialogService,
        StorageService storageService,
        StudentGroupService studentGroupService,
        INavigationService navigationService,
        IPageService pageService,
        IServiceProvider serviceProvider,
        Stundenplan plan,
        ILogger<MappingViewModel> logger)
        : base(logger)
    {
        _mappingService = mappingService;
        _fileDialogService = fileDialogService;
        _viewDialogService = viewDialogService;
        _storageService = storageService;
        _studentGroupService = studentGroupService;
        _navigationService = navigationService;
        _pageService = pageService;
        _plan = plan;

        // The selection is only created here; OnNavigatedTo activates it.
        Selection = new MappingBereichSelection(serviceProvider, Bereiche);
    }


    /// <summary>
    /// Depends on _plan.IsActive, which raises no change itself, so
    /// Receive(PlanStatusChangedMessage) re-announces this property.
    /// </summary>
    public override bool IsEnabled
        => base.IsEnabled && _plan.IsActive;


    public override void OnNavigatedTo(object extraData)
    {
        base.OnNavigatedTo(extraData);

        // A null page type means no page is registered for the Klassen list, so the selection is
        // activated on this page instead of navigating away.
        if (_pageService.GetPageType(typeof(KlassenMappingListViewModel)) != null)
        {
            _navigationService.NavigateTo<KlassenMappingListViewModel>(null, false);
        }
        else
        {
            Selection.Activate();
        }

        // Periode and Perioden only pass through to the plan and raise nothing themselves, so
        // bindings are refreshed on every arrival.
        OnPropertyChanged(nameof(Periode));
        OnPropertyChanged(nameof(Perioden));
    }

    public override void OnNavigatedFrom()
    {
        base.OnNavigatedFrom();

        // Runs on every departure, including after the branch that navigated to the Klassen page
        // instead of calling Activate.
        Selection.Deactivate();
    }


    public MappingBereichSelection Selection
    {
        get;
    }


    /// <summary>
    /// The order matters: setting MappingSource to null runs OnMappingSourceChanged with the old
    /// sequence, which disposes its items before the selection goes.
    /// </summary>
    public void Dispose()
    {
        // Aufhebung der Verlinkung (inklusive Dispose der übergeordneten Items).
        MappingSource = null;

        Selection.Dispose();

        GC.SuppressFinalize(this);
    }

    public void Receive(PlanStatusChangedMessage message)
    {
        OnPropertyChanged(nameof(IsEnabled));
        // Makes the command query IsPlanActive again, so its enabled state follows the plan
        // status.
        ReNewMappingCommand.NotifyCanExecuteChanged();
    }

    public void Receive(PlanPeriodeChangedMessage message)
    {
        OnPropertyChanged(nameof(Periode));
        OnPropertyChanged(nameof(Perioden));
        // Reloads the selection so the lists show data for the newly chosen period.
        Selection.Reload();
    }

    /// <summary>
    /// Empfängt eine Anfrage, das Mapping neu zu erstellen.
    /// </summary>
    /// <param name="message">Nachricht, dass das Mapping erneuert werden soll.</param>
    public async void Receive(RequestReNewMappingMessage message)
    {
        // Calls the method directly rather than through ReNewMappingCommand, so CanExecute is
        // skipped and only the IsActive check inside ReNewMapping guards it.
        await ReNewMapping().ConfigureAwait(true);
    }


    /// <summary>
    /// CanExecute predicate for ReNewMappingCommand; it is re-queried after each
    /// PlanStatusChangedMessage.
    /// </summary>
    private bool IsPlanActive() => _plan.IsActive;


    /// <summary>
    /// Periode des Stundenplans.
    /// </summary>
    public Periode? Periode
    {
        // The setter writes straight into the plan and raises no PropertyChanged here.
        get => _plan.Periode;
        set => _plan.Periode = value;
    }

    /// <summary>
    /// Perioden
    /// </summary>
    public ICollection<Periode> Perioden
    {
        get => _plan.Perioden;
    }


    /// <summary>
    /// Quelle für die Mapping-Liste.
    /// </summary>
    [ObservableProperty]
    private IEnumerable<object>? mappingSource;

    /// <summary>
    /// Only the replaced sequence is disposed: each item implementing IDisposable is disposed, a
    /// null old value is skipped, and the new items are left untouched.
    /// </summary>
    partial void OnMappingSourceChanged(IEnumerable<object>? oldValue, IEnumerable<object>? newValue)
    {
        if (oldValue != null)
        {
            foreach (object item in oldValue)
            {
                if (item is IDisposable disposable)
                {
                    disposable.Dispose();
                }
            }
        }
    }





    #region RelayCommands

    /// <summary>
    /// Exportiert die Zuordnung in eine Datei.
    /// </summary>
    [RelayCommand]
    [System.Diagnostics.CodeAnalysis.RequiresUnreferencedCode("Calls ZALVOTRO.Extensions.Storage.StorageService.Save(String)")]
    private async Task ExportMapping()
    {
        // The dialog suggests MappingFileName, uses the .put extension and starts in the user's
        // desktop folder.
        PickFileOptions pickOptions = new(
            MappingFileName,
            "Zuordnungsdatei speichern unter...",
            MappingFileFilter,
            MappingFileExt,
            Environment.GetFolderPath(Environment.SpecialFolder.DesktopDirectory)
        );
        var fileName = await _fileDialogService.PickSaveFileAsync(pickOptions).ConfigureAwait(true);
        // A null name means the dialog was cancelled, and nothing is saved.
        if (fileName != null)
        {
            // Speichert die Zuordnungen in eine Datei.
            _storageService.Save(fileName);
        }
    }

    /// <summary>
    /// Importiert die Zuordnung aus einer Datei.
    /// </summary>
    [RelayCommand]
    [System.Diagnostics.CodeAnalysis.RequiresUnreferencedCode("Calls ZALVOTRO.Extensions.Storage.StorageService.Load(String)")]
    private async Task ImportMapping()
    {
        PickFileOptions pickOptions = new(
            MappingFileName,
            "Zuordnungsdatei öffnen",
            MappingFileFilter,
            MappingFileExt,
            Environment.GetFolderPath(Environment.SpecialFolder.DesktopDirectory)
        );
        string? fileName = await _fileDialogService.PickSingleFileAsync(pickOptions).ConfigureAwait(true);
        if (fileName != null)
        {
            // Lädt die Zuordnungen aus einer Datei.
            _storageService.Load(fileName);
            // Reloads after loading so the lists show the imported mappings.
            Selection.Reload();
        }
    }

    /// <summary>
    /// Erstellt das Mapping neu.
    /// </summary>
    [RelayCommand(CanExecute = nameof(IsPlanActive))]
    private async Task ReNewMapping()
    {
        // Needed because the message path calls this method without the command's CanExecute
        // check.
        if (!_plan.IsActive)
        {
            throw new InvalidOperationException("ReNewMapping: Kein Stundenplan geladen!");
        }

        // Defaults shown in the dialog: clear unused entries, keep existing ones. RenewMapping
        // reads this same object only if the dialog returns true.
        var options = new RenewMappingOptions()
        {
            ClearUnused = true,
            OverrideExisting = false,
        };

        // Optionen anzeigen.
        if (await _viewDialogService.ShowDialogAsync(options).ConfigureAwait(true))
        {
            _mappingService.RenewMapping(options);
            Selection.Reload();
        }
    }

    /// <summary>
    /// Imports student groups from a CSV file with no suggested name; the selection is not reloaded
    /// afterwards.
    /// </summary>
    [RelayCommand]
    private async Task ImportSchuelergruppen()
    {
        PickFileOptions pickOptions = new(
            null,
            "WebUntis-Schülergruppen öffnen",
            "CSV-Dateien (*.csv)|*.csv|Alle Dateien (*.*)|*.*",
            ".csv",
            Environment.GetFolderPath(Environment.SpecialFolder.DesktopDirectory)
        );
        string? fileName = await _fileDialogService.PickSingleFileAsync(pickOptions).ConfigureAwait(true);
        if (fileName != null)
        {
            _studentGroupService.ImportCsv(fileName);
        }
    }

    #endregion RelayCommands
}
