/*
 * Drives the LBV module page: it loads the teacher list for the active timetable, keeps the month
 * columns and summary figures in step with the session's start month and month count, and offers
 * commands to export, print, mail and view reports. UpdateLehrerCollectionAsync is the central
 * reload path. Navigation into the page, settings changes and switching on the Mehrarbeit view all
 * call it, and it then refreshes any open Bericht and Nachweis view models and recalculates the
 * columns. The handlers for context and settings changes are attached in OnNavigatedTo and
 * detached in OnNavigatedFrom, so they only run while the page is shown. Report views either open
 * embedded, when a host has subscribed to the request events, or open in their own window.
 */
using System.Collections.ObjectModel;
using System.ComponentModel;
using CommunityToolkit.Mvvm.ComponentModel;
using CommunityToolkit.Mvvm.Input;
using CommunityToolkit.Mvvm.Messaging;

using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.Logging;

using ZALVOTRO.ComponentModel.MVVM.Services;
using ZALVOTRO.Core;
using ZALVOTRO.Extensions.Logging;
using ZALVOTRO.Extensions.Settings;
using ZALVOTRO.School.Untis;
using ZALVOTRO.UI.Contracts;
using ZALVOTRO.UI.Contracts.Services;
using ZALVOTRO.UI.Services;
using ZALVOTRO.UntisTool.Messages;
using ZALVOTRO.UntisTool.Modul.LBV.Messages;
using ZALVOTRO.UntisTool.Modul.LBV.Models;
using ZALVOTRO.UntisTool.Modul.LBV.Services;
using ZALVOTRO.UntisTool.Models;
using ZALVOTRO.UntisTool.ViewModels;

namespace ZALVOTRO.UntisTool.Modul.LBV.ViewModels;

public sealed partial class LBVViewModel(
    Stundenplan stundenplan,
    LBVSessionContext lbvContext,
    LBVService lbvService,
    ISetting<LBVSettings> settings,
    IWindowService windowService,
    IFileDialogService fileDialogService,
    IMessageBoxService messageBoxService,
    IViewDialogService viewDialogService,
    IProgressDialogService progressDialogService,
    BerichtMailService mailService,
    BerichtDruckService druckService,
    IPageService pageService,
    IServiceProvider serviceProvider,
    ILogger<LBVViewModel> logger)
    : ModulViewModel(logger), IRecipient<PlanStatusChangedMessage>
{
    /// <summary>
    /// Each injected service is kept in a readonly field. The timetable is stored under the name
    /// stundeplan, and the members below use that field.
    /// </summary>
    private readonly Stundenplan                         stundeplan      = stundenplan;
    private readonly LBVSessionContext                   context         = lbvContext;
    private readonly LBVService                          service         = lbvService;
    private readonly ISetting<LBVSettings>               settings        = settings;
    private readonly IWindowService                      windowService   = windowService;
    private readonly IFileDialogService                  fileDialogService = fileDialogService;
    private readonly IMessageBoxService                  messageBoxService = messageBoxService;
    private readonly IViewDialogService                  viewDialogService = viewDialogService;
    private readonly IProgressDialogService              progressDialogService = progressDialogService;
    private readonly BerichtMailService                  mailService = mailService;
    private readonly BerichtDruckService                 druckService = druckService;
    private readonly IPageService                        pageService = pageService;
    private readonly IServiceProvider                    serviceProvider = serviceProvider;
    private readonly ILogger<LBVViewModel>               logger = logger;

    /// <summary>
    /// The page is usable only while the timetable is active. Receive raises the change
    /// notification for this property whenever the plan status changes.
    /// </summary>
    public override bool IsEnabled => base.IsEnabled && stundeplan.IsActive;

    /// <summary>
    /// Detaches exactly the two handlers that OnNavigatedTo attached. Without this, each later
    /// visit would add another subscription, and a single change would trigger several reloads.
    /// </summary>
    public override void OnNavigatedFrom()
    {
        base.OnNavigatedFrom();

        context.PropertyChanged -= Context_PropertyChanged;
        settings.Value.PropertyChanged -= LBVSettings_PropertyChanged;

        ZuordnungSelection.Deactivate();
    }

    public override async void OnNavigatedTo(object? extraData)
    {
        base.OnNavigatedTo(extraData);
        context.PropertyChanged += Context_PropertyChanged;
        settings.Value.PropertyChanged += LBVSettings_PropertyChanged;

        // Activates the mapping area selection only when the page service resolves no page type
        // for the teacher mapping list view model.
        if (pageService.GetPageType(typeof(LBVLehrkräfteMappingListViewModel)) == null)
        {
            ZuordnungSelection.Activate();
        }

        // Loading runs behind a progress dialog that the user can cancel. Cancellation is only
        // logged, and any other error is logged as well, so navigation itself never fails because
        // of the load.
        try
        {
            await UpdateLehrerCollectionAsync();
        }
        catch (OperationCanceledException)
        {
            logger.LogInformation("Laden der Lehrkräfte durch Benutzer abgebrochen.");
        }
        catch (Exception ex)
        {
            logger.LogError(ex, "Fehler beim initialen Laden der Lehrkräfte in OnNavigatedTo.");
        }
    }

    public void Receive(PlanStatusChangedMessage message) => OnPropertyChanged(nameof(IsEnabled));

    /// <summary>
    /// Any change to any LBV setting reloads the whole teacher list. Cancellation is ignored
    /// silently here and other errors are logged.
    /// </summary>
    private async void LBVSettings_PropertyChanged(object? sender, PropertyChangedEventArgs e)
    {
        try 
        {
            await UpdateLehrerCollectionAsync();
        }
        catch (OperationCanceledException) 
        {
        }
        catch (Exception ex)
        {
            logger.LogError(ex, "Fehler beim Aktualisieren der Lehrkräfte nach Einstellungsänderung.");
        }
    }

    /// <summary>
    /// Only the start month and the month count affect the columns. When the start month becomes
    /// empty, the teachers are cleared first, so UpdateColumns then produces zero figures and sends
    /// no rebuild message.
    /// </summary>
    private void Context_PropertyChanged(object? sender, PropertyChangedEventArgs e)
    {
        switch (e.PropertyName)
        {
            case nameof(LBVSessionContext.StartMonat):
            case nameof(LBVSessionContext.AnzahlMonate):
                if (context.StartMonat.IsEmpty) LehrerCollection.Clear();
                UpdateColumns();
                break;
        }
    }

    private void UpdateColumns()
    {
        // The range is inclusive of both ends, so AnzahlMonate 3 from StartMonat March gives March
        // to May. Without a plan the start month is empty and so is the range.
        Range<MonthYear> range = context.StartMonat.IsEmpty
            ? (MonthYear.Empty, MonthYear.Empty)
            : (context.StartMonat, context.StartMonat + (context.AnzahlMonate - 1));

        // Every teacher recalculates its check against the new range before the summary figures
        // are built, because UpdateKennzahlen reads each teacher's months and result for that
        // range.
        foreach (LBVLehrer lehrer in LehrerCollection)
        {
            lehrer.CalculateCheck(range);
        }

        UpdateKennzahlen(range);
        // Views rebuild their month columns from this message; it is sent last so they see updated
        // teachers and figures. An empty range has no months to build columns from.
        if (!range.Start.IsEmpty)
            Messenger.Send(new RebuildColumnsMessage(range));
    }

    /// <summary>
    /// Reloads the teachers for the timetable behind a cancellable progress dialog. The result is
    /// only captured into loadedLehrer inside the delegate. If no result is captured, the current
    /// collection and the views stay as they are.
    /// </summary>
    private async Task UpdateLehrerCollectionAsync()
    {
        logger.LogMethodStart();

        IEnumerable<LBVLehrer>? loadedLehrer = null;

        await progressDialogService.RunAsync(
            async (IProgress<ProgressData> progress, CancellationToken token) => 
            { 
                loadedLehrer = await service.GetLBVLehrerAsync(stundeplan, progress, token).ConfigureAwait(false);
            },
            canCancel: true);

        if (loadedLehrer != null)
        {
            // A new collection is assigned rather than refilled, so the property setter re-queries
            // CanExecute for the dependent commands.
            LehrerCollection = new ObservableCollection<LBVLehrer>(loadedLehrer);

            // The open report views are re-pointed at the new teacher objects. UpdateColumns then
            // recalculates the checks and figures for the current range and sends the rebuild
            // message.
            RefreshBericht();
            RefreshNachweis();
            UpdateColumns();
        }

        logger.LogMethodEnd();
    }

    /// <summary>
    /// Opens the teacher selection dialog, preset with the session's start month and month count.
    /// On confirmation it returns the selected teachers and an inclusive range; for example, start
    /// September with 2 months gives September to October. On cancel it returns a pair of nulls.
    /// </summary>
    private async Task<(IEnumerable<LBVLehrer>? Lehrer, Range<MonthYear>? Range)> ShowLehrerSelectionDialog(string dialogTitle)
    {
        ArgumentNullException.ThrowIfNull(dialogTitle);

        var viewModel = new LehrerSelectViewModel(LehrerCollection, stundeplan.Schuljahr)
        {
            AnzahlMonate = context.AnzahlMonate,
            StartMonat   = context.StartMonat,
        };

        return await viewDialogService.ShowDialogAsync(viewModel, dialogTitle)
            ? (viewModel.GetSelectedModels(), (viewModel.StartMonat, viewModel.StartMonat + (viewModel.AnzahlMonate - 1)))
            : (null, null);
    }

    public LBVSessionContext SessionContext => context;

    /// <summary>
    /// The months of the current range, used for display. The list is empty when there is no start
    /// month.
    /// </summary>
    [ObservableProperty]
    public partial IReadOnlyList<MonthYear> MonateImZeitraum { get; private set; } = [];

    [ObservableProperty]
    public partial int AnzahlVertretungen { get; private set; }

    [ObservableProperty]
    public partial int AnzahlEntfaelle { get; private set; }

    [ObservableProperty]
    public partial int AnzahlBereitschaftenGenutzt { get; private set; }

    [ObservableProperty]
    public partial int AnzahlMitAbrechnung { get; private set; }

    [ObservableProperty]
    public partial int AnzahlMitHinweisen { get; private set; }

    /// <summary>
    /// Fills the summary figures from the teachers' months in the range. Months without an
    /// Abrechnung are skipped by OfType.
    /// </summary>
    private void UpdateKennzahlen(Range<MonthYear> range)
    {
        if (context.StartMonat.IsEmpty)
        {
            MonateImZeitraum = [];
        }
        else
        {
            List<MonthYear> monate = [];
            monate.AddRange(range.Months());
            MonateImZeitraum = [.. monate];
        }
        List<Abrechnung> abrechnungen = [.. LehrerCollection
            .SelectMany(l => l.MonateImZeitraum)
            .Select(m => m.Abrechnung)
            .OfType<Abrechnung>()];

        List<Mehrarbeit> mehrarbeiten = [.. abrechnungen.SelectMany(a => a.Mehrarbeiten)];

        // Counts Mehrarbeit entries rather than hours. An entry counts as a substitution or a
        // cancellation whenever its value is non-zero.
        AnzahlVertretungen             = mehrarbeiten.Count(m => m.WertVertretung != 0);
        AnzahlEntfaelle                = mehrarbeiten.Count(m => m.WertEntfall != 0);
        AnzahlBereitschaftenGenutzt    = abrechnungen.Sum(a => a.AnzahlBereitschaftenGenutzt);
        // These two figures count teachers by their overall result in the range. A teacher with
        // neither result is not counted in either figure.
        AnzahlMitAbrechnung            = LehrerCollection.Count(l => l.ErgebnisImZeitraum == LBVErgebnis.Abrechnung);
        AnzahlMitHinweisen             = LehrerCollection.Count(l => l.ErgebnisImZeitraum == LBVErgebnis.Hinweise);
    }

    /// <summary>
    /// Built from the primary-constructor service provider and the static list of mapping areas
    /// below.
    /// </summary>
    public MappingBereichSelection ZuordnungSelection { get; } = new(serviceProvider, ZuordnungBereiche);

    /// <summary>
    /// The three mapping areas offered by the selection, each paired with the list view model type
    /// that handles it.
    /// </summary>
    public static IReadOnlyList<MappingBereich> ZuordnungBereiche { get; } =
    [
        new MappingBereich("Lehrkräfte", typeof(LBVLehrkräfteMappingListViewModel)),
        new MappingBereich("Fächer", typeof(LBVFächerMappingListViewModel)),
        new MappingBereich("Klausuren", typeof(LBVKlausurenMappingListViewModel))
    ];

    private bool _isMehrarbeitAnsicht;

    public bool IsMehrarbeitAnsicht
    {
        get => _isMehrarbeitAnsicht;
        set
        {
            bool oldValue = _isMehrarbeitAnsicht;
            // Recalculates only when the value actually changed from false to true. Leaving the
            // Mehrarbeit view does not reload. The reload runs in the background, and
            // RecalculateAsync logs its own errors.
            if (SetProperty(ref _isMehrarbeitAnsicht, value) & value && !oldValue)
            {
                _ = RecalculateAsync();
            }
        }
    }

    private BerichtViewModel? _bericht;

    /// <summary>
    /// Resolved from the container on first access and then cached. RefreshBericht reads the
    /// backing field directly, so it never creates this view model.
    /// </summary>
    public BerichtViewModel MehrarbeitsBericht 
        => _bericht ??= serviceProvider.GetRequiredService<BerichtViewModel>();

    /// <summary>
    /// When a host subscribes to this event, reports are shown in that host. Without a subscriber,
    /// BerichtViewIndividual opens a separate window instead.
    /// </summary>
    public event EventHandler? BerichtRequested;

    [ObservableProperty]
    public partial bool IsBerichtAnsicht { get; set; }

    /// <summary>
    /// Initializes the report only once, while it has no teacher source. It prefers the selected
    /// teacher, falls back to the first one, and does nothing when the list is empty.
    /// </summary>
    public void EnsureBericht()
    {
        // Nur initialisieren wenn noch nicht vorhanden
        if (MehrarbeitsBericht.LehrerSource == null)
        {
            LBVLehrer? lehrer = 
                SelectedLehrer ?? 
                LehrerCollection.FirstOrDefault();
            if (lehrer != null)
                MehrarbeitsBericht.InitializeData(LehrerCollection.ToList(), lehrer);
        }
    }

    private void RefreshBericht()
    {
        // Does nothing until the report has been initialized once.
        if (_bericht?.LehrerSource == null) return;

        // Merken welche Lehrkraft und welcher Monat gerade aktiv sind
        string?   aktuelleKurzname = _bericht.Lehrer?.Kurzname;
        MonthYear aktuellerMonat      = _bericht.Monat;

        // Versuchen die gleiche Lehrkraft in den neuen Daten wiederzufinden
        LBVLehrer? lehrer = 
            LehrerCollection.FirstOrDefault(l => l.Kurzname == aktuelleKurzname) ??
            // Fallback: erster vorhandener Lehrer
            LehrerCollection.FirstOrDefault();

        if (lehrer == null) return;

        _bericht.InitializeData(LehrerCollection.ToList(), lehrer);

        // Monat wenn möglich beibehalten
        if (!aktuellerMonat.IsEmpty)
            _bericht.Monat = aktuellerMonat;
    }

    // ── Nachweis ──────────────────────────────────────────────────────────────

    private NachweisViewModel? _nachweis;

    /// <summary>
    /// Lazily resolved and cached in the same way as MehrarbeitsBericht.
    /// </summary>
    public NachweisViewModel MehrarbeitsNachweis
        => _nachweis ??= serviceProvider.GetRequiredService<NachweisViewModel>();

    /// <summary>
    /// The same rule as BerichtRequested applies here: with a subscriber the proof is shown
    /// embedded, and otherwise a window opens.
    /// </summary>
    public event EventHandler? NachweisRequested;

    [ObservableProperty]
    public partial bool IsNachweisAnsicht { get; set; }

    /// <summary>
    /// Mirrors EnsureBericht for the proof view: it initializes once, with the selected teacher or
    /// else the first teacher.
    /// </summary>
    public void EnsureNachweis()
    {
        if (MehrarbeitsNachweis.LehrerSource == null)
        {
            LBVLehrer? lehrer =
                SelectedLehrer ??
                LehrerCollection.FirstOrDefault();
            if (lehrer != null)
                MehrarbeitsNachweis.InitializeData(
                    LehrerCollection.ToList(), lehrer);
        }
    }

    /// <summary>
    /// Mirrors RefreshBericht. It keeps the same teacher by Kurzname and keeps the month when one
    /// was set, and it is skipped until the proof has been initialized.
    /// </summary>
    private void RefreshNachweis()
    {
        if (_nachweis?.LehrerSource == null) return;

        string?   aktuelleKurzname = _nachweis.Lehrer?.Kurzname;
        MonthYear aktuellerMonat   = _nachweis.Monat;

        LBVLehrer? lehrer =
            LehrerCollection.FirstOrDefault(l => l.Kurzname == aktuelleKurzname) ??
            LehrerCollection.FirstOrDefault();

        if (lehrer == null) return;

        _nachweis.InitializeData(LehrerCollection.ToList(), lehrer);

        if (!aktuellerMonat.IsEmpty)
            _nachweis.Monat = aktuellerMonat;
    }

    /// <summary>
    /// Wrapper that lets the IsMehrarbeitAnsicht setter start a reload without awaiting it.
    /// Cancellation is swallowed and other errors are logged.
    /// </summary>
    private async Task RecalculateAsync()
    {
        try
        {
            await UpdateLehrerCollectionAsync();
        }
        catch (OperationCanceledException) { }
        catch (Exception ex)
        {
            logger.LogError(ex, "Fehler beim Neuberechnen der Lehrkräfte nach Änderung der Zuordnungen.");
        }
    }

    /// <summary>
    /// Each of these commands re-queries CanExecute only when a new collection is assigned. Add or
    /// Clear on the current collection does not re-query them.
    /// </summary>
    [ObservableProperty]
    [NotifyCanExecuteChangedFor(nameof(AbrechnungExportCommand))]
    [NotifyCanExecuteChangedFor(nameof(ExportExcelCommand))]
    [NotifyCanExecuteChangedFor(nameof(NachweisViewCommand))]
    [NotifyCanExecuteChangedFor(nameof(BerichtDruckCommand))]
    [NotifyCanExecuteChangedFor(nameof(BerichtMailCommand))]
    [NotifyCanExecuteChangedFor(nameof(BerichtViewCommand))]
    public partial ObservableCollection<LBVLehrer> LehrerCollection { get; private set; } = [];

    [ObservableProperty]
    public partial LBVLehrer? SelectedLehrer { get; set; }

    /// <summary>
    /// Used as CanExecute by the commands that work on the whole list.
    /// </summary>
    private bool IsLehrerCollectionNotEmpty => LehrerCollection?.Count != 0;

    /// <summary>
    /// Überprüft ob der <paramref name="parameter"/> ein <see cref="LBVLehrer"/> -Objekt ist.
    /// </summary>
    /// <param name="parameter">Das zu überprüfende Objekt.</param>
    /// <returns> <see langword="true"/> wenn der <paramref name="parameter"/> ein <see cref="LBVLehrer"/> -Objekt ist, <see langword="false"/> wenn nicht.</returns>
    private static bool IsLBVLehrer(LBVLehrer? parameter) => parameter is not null;

    /// <summary>
    /// Uses the range chosen in its own dialog, not the session range, so the export can cover a
    /// different period than the page shows.
    /// </summary>
    [RelayCommand(CanExecute = nameof(AbrechnungExportCanExecute))]
    private async Task AbrechnungExportAsync()
    {
        StartUndAnzahlViewModel viewModel = new(stundeplan.Schuljahr)
        {
            Text         = "Bitte geben Sie den Startmonat und die Anzahl der Monate für die Erzeugung der PDF-Dokumente an",
            AnzahlMonate = context.AnzahlMonate,
            StartMonat   = context.StartMonat
        };

        if (await viewDialogService.ShowDialogAsync(viewModel, "Abrechnung erzeugen", false, true))
        {
            // Optionen
            PDFOptions options = new(stundeplan)
            {
                Range = (viewModel.StartMonat, viewModel.StartMonat + (viewModel.AnzahlMonate - 1))
            };

            // Abrechnungsfähige alle beteiligten Lehrer finden
            List<LBVLehrer> selectedLehrer = [.. LehrerCollection.Where(lbvLehrer =>
                lbvLehrer.IsAbrechnungsfähigIn(options.Range) && !lbvLehrer.Hinweise.HasAny)];

            if (selectedLehrer.Count == 0) return;

            // PDFs generieren
            await progressDialogService.RunAsync(
                (IProgress<ProgressData>? progress, CancellationToken token) =>
                {
                    // The export runs synchronously inside the progress delegate with the dialog's
                    // progress and token. The delegate then returns a completed task.
                    service.AbrechnungExport(
                        selectedLehrer,
                        options,
                        progress,
                        token);

                    return Task.CompletedTask;
                },
                canCancel: true);
        }
    }

    /// <summary>
    /// Überprüft ob der Befehl <see cref="AbrechnungExportAsync()"/> ausgeführt werden kann.
    /// </summary>
    /// <returns><see langword="true"/> wenn der Befehl ausgeführt werden kann, <see langword="false"/> wenn nicht.</returns>
    private bool AbrechnungExportCanExecute() => LehrerCollection?.Count != 0;

    /// <summary>
    /// Exports one teacher for the current session range, with no dialog, no progress display and
    /// no check for notes.
    /// </summary>
    [RelayCommand(CanExecute = nameof(IsLBVLehrer))]
    private void AbrechnungExportIndividual(LBVLehrer? lehrer)
    {
        if (lehrer is not null)
        {
            var options = new PDFOptions(stundeplan)
            {
                Range = (context.StartMonat, context.StartMonat + (context.AnzahlMonate - 1))
            };

            service.AbrechnungExport([lehrer], options);
        }
    }

    [RelayCommand(CanExecute = nameof(IsLBVLehrer))]
    private async Task BerichtDruckIndividualAsync(LBVLehrer? lehrer)
    {
        if (lehrer is null) return;

        // The inclusive session range; for example, start January with 4 months covers January to
        // April.
        var range = new Range<MonthYear>(context.StartMonat, context.StartMonat + (context.AnzahlMonate - 1));

        await progressDialogService.RunAsync(
            (IProgress<ProgressData>? progress, CancellationToken token) =>
                druckService.PrintAsync([lehrer], range, progress, token),
            canCancel: true);
    }

    /// <summary>
    /// This command has no CanExecute, so it stays enabled even when the list is empty. The
    /// selection dialog then simply offers no teachers.
    /// </summary>
    [RelayCommand]
    private async Task BerichtDruckAsync()
    {
        (IEnumerable<LBVLehrer>? selectedLehrer, Range<MonthYear>? range) =
            await ShowLehrerSelectionDialog("Berichte für Lehrkräfte drucken");

        if (selectedLehrer == null || range == null) return;

        await progressDialogService.RunAsync(
            (IProgress<ProgressData>? progress, CancellationToken token) =>
                druckService.PrintAsync(selectedLehrer, range.Value, progress, token),
            canCancel: true);
    }

    [RelayCommand(CanExecute = nameof(IsLehrerCollectionNotEmpty))]
    private async Task BerichtMailAsync()
    {
        (IEnumerable<LBVLehrer>? selectedLehrer, Range<MonthYear>? range) =
            await ShowLehrerSelectionDialog("Berichte für Lehrkräfte per E-Mail senden");

        if (selectedLehrer == null || range == null) return;

        // The selection and range are materialized before the background run, so the mailing works
        // on a fixed list.
        var lehrerList = selectedLehrer.ToList();
        var zeitraum   = range.Value;

        // Any exception other than a WarningException, cancellation included, is rethrown as a
        // WarningException carrying the original error as inner exception.
        try
        {
            await progressDialogService.RunAsync(
                (IProgress<ProgressData>? progress, CancellationToken token) =>
                    mailService.MailAllAsync(lehrerList, zeitraum, progress, token),
                canCancel: true);
        }
        catch (Exception ex) when (ex is not WarningException)
        {
            throw new WarningException($"Fehler beim Versand der E-Mails!", ex);
        }
    }

    // Individuelle Mail ohne Fortschrittsdialog
    [RelayCommand(CanExecute = nameof(IsLBVLehrer))]
    private void BerichtMailIndividual(LBVLehrer? lehrer)
    {
        // Sends one mail directly for the session range. Any failure is rethrown as a
        // WarningException naming the teacher's Kurzname.
        if (lehrer == null) return;
        try
        {
            var range = new Range<MonthYear>(
                context.StartMonat,
                context.StartMonat + (context.AnzahlMonate - 1));

            mailService.Mail(lehrer, range);
        }
        catch (Exception ex)
        {
            throw new WarningException(
                $"Fehler beim Senden der Mail für \"{lehrer.Kurzname}\":", ex);
        }
    }

    [RelayCommand(CanExecute = nameof(IsLehrerCollectionNotEmpty))]
    private void BerichtView()
    {
        // Shows the selected teacher, or the first one when nothing is selected.
        BerichtViewIndividual(SelectedLehrer ?? LehrerCollection.FirstOrDefault());
    }

    [RelayCommand(CanExecute = nameof(IsLBVLehrer))]
    private void BerichtViewIndividual(LBVLehrer? parameter)
    {
        // A null teacher is logged as an error and ignored.
        if (parameter is not LBVLehrer lehrer)
        {
            Logger.LogMethod(
                Microsoft.Extensions.Logging.LogLevel.Error,
                new { parameter },
                $"\"{nameof(parameter)}\" ist kein {nameof(LBVLehrer)}!");
            return;
        }

        // The view receives a snapshot list of all teachers, so it can switch between teachers
        // independently of later changes to the collection.
        var alleLehrer = LehrerCollection.ToList();

        if (BerichtRequested != null)
        {
            MehrarbeitsBericht.InitializeData(alleLehrer, lehrer);
            BerichtRequested.Invoke(this, EventArgs.Empty);
        }
        else
        {
            // The window service creates the report window and initializes its view model through
            // the callback with the same snapshot and teacher.
            windowService.ShowWindow<BerichtViewModel>(vm =>
                vm.InitializeData(alleLehrer, lehrer));
        }
    }

    [RelayCommand(CanExecute = nameof(IsLehrerCollectionNotEmpty))]
    private async Task ExportExcelAsync()
    {
        // The suggested file name is built from the start month's text form and the month count.
        var options = new PickFileOptions(
            SuggestedFileName: $"Übersicht Mehrarbeit {context.StartMonat} ({context.AnzahlMonate} Monate).xlsx",
            Title: "Übersicht Mehrarbeit speichern unter...",
            Filter: "Excel-Datei (*.xlsx)|*.xlsx|Alle Dateien (*.*)|*.*",
            DefaultExt: ".xlsx");

        string? filePath = await fileDialogService.PickSaveFileAsync(options);

        // A null path means the save dialog was cancelled, and nothing is exported.
        if (filePath != null)
        {
            var lehrerList = LehrerCollection.ToList();

            try
            {
                Range<MonthYear> range = (context.StartMonat, context.StartMonat + (context.AnzahlMonate - 1));

                // Exports the list for the inclusive session range. An export failure and a
                // failure of the confirmation message are both rethrown as a WarningException.
                await LBVService.ExcelExport(filePath, lehrerList, range).ConfigureAwait(false);

                await messageBoxService.InformationAsync("Liste wurde Exportiert!");

            }
            catch (Exception ex)
            {
                throw new WarningException("Fehler beim Exportieren nach Excel!", ex);
            }
        }
    }

    [RelayCommand(CanExecute = nameof(IsLehrerCollectionNotEmpty))]
    private void NachweisView()
    {
        // Shows the selected teacher, or the first one when nothing is selected.
        NachweisViewIndividual(SelectedLehrer ?? LehrerCollection.FirstOrDefault());
    }

    [RelayCommand(CanExecute = nameof(IsLBVLehrer))]
    private void NachweisViewIndividual(LBVLehrer? lehrer)
    {
        // Unlike BerichtViewIndividual, a null teacher returns without logging.
        if (lehrer == null) return;

        var alleLehrer = LehrerCollection.ToList();

        // With a subscribed host the shared proof view model is reinitialized and the host is
        // notified. Otherwise a separate window is opened.
        if (NachweisRequested != null)
        {
            MehrarbeitsNachweis.InitializeData(alleLehrer, lehrer);
            NachweisRequested.Invoke(this, EventArgs.Empty);
        }
        else
        {
            windowService.ShowWindow<NachweisViewModel>(
                vm => vm.InitializeData(alleLehrer, lehrer));
        }
    }
}
