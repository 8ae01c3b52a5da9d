/*
 * Drives the ASD page, which shows the ASD mapping lists through a switchable selection and
 * exports the teaching distribution (UVD) and the Lehrer.txt for the session date. Both exports
 * run the same steps in order: stop if the plan is inactive, collect the items into a list and the
 * shared Results, show any warnings, stop on an empty list, ask for a file name, write, and
 * confirm. Messages start the same commands as the page's buttons, and a plan status message
 * refreshes IsEnabled.
 */
using System.ComponentModel;
using System.Globalization;

using CommunityToolkit.Mvvm.Input;
using CommunityToolkit.Mvvm.Messaging;

using Microsoft.Extensions.Logging;

using ZALVOTRO.School.Untis;
using ZALVOTRO.UI.Contracts;
using ZALVOTRO.UI.Contracts.Navigation;
using ZALVOTRO.UI.Contracts.Services;
using ZALVOTRO.UI.Services;
using ZALVOTRO.UntisTool.Messages;
using ZALVOTRO.UntisTool.Models;
using ZALVOTRO.UntisTool.Modul.ASD.Messages;
using ZALVOTRO.UntisTool.Modul.ASD.Models;
using ZALVOTRO.UntisTool.Modul.ASD.Services;
using ZALVOTRO.UntisTool.ViewModels;

namespace ZALVOTRO.UntisTool.Modul.ASD.ViewModels;

/// <summary>
/// ViewModel der ASD-Seite: die ASD-Zuordnungen und die Exporte der Unterrichtsverteilung (UVD) und
/// der Lehrer.txt zum Datum der <see cref="ASDSessionContext"/>.
/// </summary>
public sealed partial class ASDViewModel(
    Stundenplan stundenplan,
    ASDSessionContext sessionContext,
    ASDService asdService,
    IFileDialogService fileDialogService,
    IMessageBoxService messageBoxService,
    IProgressDialogService progressDialogService,
    INavigationService navigationService,
    IPageService pageService,
    IServiceProvider serviceProvider,
    ILogger<ASDViewModel> logger)
    : ModulViewModel(logger), IRecipient<PlanStatusChangedMessage>, IRecipient<TriggerExport>, IRecipient<TriggerExportUVD>, IRecipient<TriggerExportLehrkräfte> {
    /// <summary>
    /// Title of every message box shown by this page.
    /// </summary>
    private const string Caption = "ASD";

    private readonly Stundenplan stundenplan = stundenplan;
    private readonly ASDSessionContext sessionContext = sessionContext;
    private readonly ASDService asdService = asdService;
    private readonly IFileDialogService fileDialogService = fileDialogService;
    private readonly IMessageBoxService messageBoxService = messageBoxService;
    private readonly IProgressDialogService progressDialogService = progressDialogService;
    private readonly INavigationService navigationService = navigationService;
    private readonly IPageService pageService = pageService;

    /// <inheritdoc/>
    public override bool IsEnabled => base.IsEnabled && stundenplan.IsActive;

    /// <summary>
    /// Die Sitzung mit dem Stichtag der Exporte.
    /// </summary>
    public ASDSessionContext SessionContext => sessionContext;

    /// <summary>
    /// Fehler und Warnungen des letzten Exports.
    /// </summary>
    public ResultCollection Results { get; } = new();

    /// <summary>
    /// ZuordnungBereiche is static, so it is filled before any instance exists and is never null
    /// when this initializer runs.
    /// </summary>
    public MappingBereichSelection ZuordnungSelection { get; } = new(serviceProvider, ZuordnungBereiche);

    /// <summary>
    /// Each area pairs a display label with the view model type of its mapping list; the selection
    /// offers these four.
    /// </summary>
    public static IReadOnlyList<MappingBereich> ZuordnungBereiche { get; } =
    [
        new MappingBereich("Fächer", typeof(ASDFächerMappingListViewModel)),
        new MappingBereich("Klassen", typeof(ASDKlassenMappingListViewModel)),
        new MappingBereich("Lehrkräfte", typeof(ASDLehrkräfteMappingListViewModel)),
        new MappingBereich("Anrechnungsgründe", typeof(ASDAnrechnungsgründeMapplingListViewModel)),
    ];

    /// <inheritdoc/>
    public override void OnNavigatedTo(object extraData) {
        base.OnNavigatedTo(extraData);

        // Erst die aktive Sitzung übernimmt den Beginn der Periode als Stichtag.
        sessionContext.IsActive = true;

        // Wie bei LBV und UntStat: die Auswahl wird nur aktiviert, wenn die Zuordnungslisten keine
        // eigene Seite haben.
        if (pageService.GetPageType(typeof(ASDFächerMappingListViewModel)) == null) {
            ZuordnungSelection.Activate();
        }
    }

    /// <inheritdoc/>
    public override void OnNavigatedFrom() {
        base.OnNavigatedFrom();
        // Called on every departure, including when OnNavigatedTo never activated the selection.
        ZuordnungSelection.Deactivate();
    }

    /// <summary>
    /// IsEnabled depends on stundenplan.IsActive, so a change of plan status must raise the
    /// notification that the binding listens for.
    /// </summary>
    public void Receive(PlanStatusChangedMessage message) => OnPropertyChanged(nameof(IsEnabled));

    /// <summary>
    /// Lets other parts of the program start the exports by message, taking the same path as the
    /// buttons.
    /// </summary>
    public void Receive(TriggerExport message) => ExportCommand.Execute(message.Parameter);

    public void Receive(TriggerExportUVD message) => ExportUVDCommand.Execute(message.Parameter);

    public void Receive(TriggerExportLehrkräfte message) => ExportLehrerTxtCommand.Execute(message.Parameter);

    /// <summary>
    /// Zeigt die zu exportierende Unterrichtsverteilung.
    /// </summary>
    [RelayCommand]
    private void ShowUVD() => navigationService.NavigateTo<ASDUVDListViewModel>();

    /// <summary>
    /// Zeigt die zu exportierenden Sätze der Lehrer.txt.
    /// </summary>
    [RelayCommand]
    private void ShowLehrerTxt() => navigationService.NavigateTo<ASDLehrerTxtListViewModel>();

    /// <summary>
    /// Exportiert nacheinander die Unterrichtsverteilung und die Lehrer.txt.
    /// </summary>
    [RelayCommand]
    private async Task ExportAsync() {
        // The Lehrer.txt export still runs when the UVD export returns early (inactive plan, no
        // items, dialog cancelled), but not when it throws.
        await ExportUVDAsync().ConfigureAwait(true);
        await ExportLehrerTxtAsync().ConfigureAwait(true);
    }

    /// <summary>
    /// Exportiert die Unterrichtsverteilung als ASDPC-Datei.
    /// </summary>
    [RelayCommand]
    private async Task ExportUVDAsync() {
        // The command can also be reached by message while the page is disabled.
        if (!stundenplan.IsActive) {
            return;
        }

        // The date is read once, so the items and the suggested file name share the same date.
        DateOnly date = sessionContext.Date;
        // The items are copied into a list, so the count check and the export use one snapshot.
        List<UVDItem> items = [.. asdService.GetUnterrichtsItems(date, Results)];
        // Warnings are shown before the empty check, so the user learns why nothing may be
        // exported.
        await ShowResultsAsync().ConfigureAwait(true);
        if (items.Count == 0) {
            await messageBoxService.InformationAsync("Keine Unterrichte zum Exportieren vorhanden.", Caption).ConfigureAwait(true);
            return;
        }

        // Invariant culture keeps the date in the name as yyyy-MM-dd, whatever the user's culture.
        string? fileName = await fileDialogService.PickSaveFileAsync(new PickFileOptions(
            SuggestedFileName: string.Create(CultureInfo.InvariantCulture, $"UVD {stundenplan.Schulnummer} {date:yyyy-MM-dd}.txt"),
            Title: "Unterrichtsverteilung speichern unter...",
            Filter: "Textdatei (*.txt)|*.txt|Alle Dateien (*.*)|*.*",
            DefaultExt: ".txt")).ConfigureAwait(true);
        // A null name means the dialog was cancelled, so nothing is written and no message is
        // shown.
        if (fileName is null) {
            return;
        }

        try {
            // The export runs inside a cancellable progress dialog. File errors become a
            // WarningException that carries a German message and keeps the original as inner
            // exception, while other exceptions pass through unchanged.
            await progressDialogService.RunAsync(
                (progress, token) => asdService.ExportUVDAsync(fileName, items, progress, token),
                canCancel: true).ConfigureAwait(true);
        } catch (Exception ex) when (ex is IOException or UnauthorizedAccessException) {
            throw new WarningException("Fehler beim Export der Unterrichtsverteilung!", ex);
        }
        // Reached only when the export returned without an exception.
        await messageBoxService.InformationAsync("Unterrichtsverteilung wurde exportiert!", Caption).ConfigureAwait(true);
    }

    /// <summary>
    /// Exportiert die Wochenstundensolls und Anrechnungen als Lehrer.txt.
    /// </summary>
    [RelayCommand]
    private async Task ExportLehrerTxtAsync() {
        if (!stundenplan.IsActive) {
            return;
        }

        List<LehrerItem> items = [.. asdService.GetLehrerItems(sessionContext.Date, Results)];
        await ShowResultsAsync().ConfigureAwait(true);
        // Unlike the UVD export, an empty list ends here with no message.
        if (items.Count == 0) {
            return;
        }

        string? fileName = await fileDialogService.PickSaveFileAsync(new PickFileOptions(
            SuggestedFileName: "Lehrer.txt",
            Title: "Lehrer.txt speichern unter...",
            Filter: "Textdatei (*.txt)|*.txt|Alle Dateien (*.*)|*.*",
            DefaultExt: ".txt")).ConfigureAwait(true);
        if (fileName is null) {
            return;
        }

        try {
            // Written directly on the calling thread, without a progress dialog.
            asdService.ExportLehrerTxt(fileName, items);
        } catch (Exception ex) when (ex is IOException or UnauthorizedAccessException) {
            throw new WarningException("Fehler beim Export der Lehrer.txt!", ex);
        }
        await messageBoxService.InformationAsync("Lehrer.txt wurde exportiert!", Caption).ConfigureAwait(true);
    }

    /// <summary>
    /// Zeigt dem Benutzer die Fehler und Warnungen, die beim Zusammenstellen gesammelt wurden.
    /// </summary>
    private async Task ShowResultsAsync() {
        // The warning box appears only when at least one entry was collected.
        if (Results.Count > 0) {
            await messageBoxService.WarningAsync(Results.ToString(), Caption).ConfigureAwait(true);
        }
    }
}
