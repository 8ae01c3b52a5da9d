/*
 * Drives the SchILD page: it lists the plan's students through SchülerSource, keeps counters of
 * students, students with grades and students with course choices, and offers commands that import
 * or export student and grade files. All commands except the Kurs 42 import are enabled only while
 * the shared Stundenplan is active, and Receive re-queries those commands and the counters
 * whenever the plan status changes. Each command first asks the user for a file or folder through
 * the dialog services, mostly starting in a configured directory, and stops if the dialog yields
 * null. After an import, UpdateKennzahlen recounts so the counters match the changed plan.
 */
using System;
using System.IO;
using System.Linq;
using System.Threading.Tasks;

using CommunityToolkit.Mvvm.Collections;
using CommunityToolkit.Mvvm.ComponentModel;
using CommunityToolkit.Mvvm.Input;
using CommunityToolkit.Mvvm.Messaging;

using Microsoft.Extensions.Logging;

using ZALVOTRO.ComponentModel.MVVM;
using ZALVOTRO.Core;
using ZALVOTRO.Extensions.Logging;
using ZALVOTRO.Extensions.Settings;
using ZALVOTRO.School.Untis;
using ZALVOTRO.Text.CSV;
using ZALVOTRO.UI.Contracts.Services;
using ZALVOTRO.UntisTool.Messages;
using ZALVOTRO.UntisTool.Modul.SchILD.Models;
using ZALVOTRO.UntisTool.Modul.SchILD.Services;
using ZALVOTRO.UntisTool.Models;
using ZALVOTRO.UntisTool.ViewModels;

namespace ZALVOTRO.UntisTool.Modul.SchILD.ViewModels
{
    public sealed partial class SchILDViewModel : ModulViewModel, IRecipient<PlanStatusChangedMessage>
    {
        private SchildService schilder;
        private Kurs42Service kurs42Service;
        private ISetting<SchildSettings> schildSettings;
        private ISetting<UntisSettings> untisSettings;
        private ISetting<CSVFileSettings> csvSettings;
        private IFileDialogService fileDialogService;
        private IViewDialogService viewDialogService;
        /// <summary>
        /// Shared plan that every command reads or changes; its IsActive drives the CanExecute of
        /// the plan-dependent commands through IsPlanActive.
        /// </summary>
        private Stundenplan stundenplan;
        private ILogger<SchILDViewModel> logger;

        public SchILDViewModel(
            SchildService schilder,
            Kurs42Service kurs42Service,
            ISetting<SchildSettings> schildSettings,
            ISetting<UntisSettings> untisSettings,
            ISetting<CSVFileSettings> csvSettings,
            IFileDialogService fileDialogService,
            IViewDialogService viewDialogService,
            Stundenplan stundenplan,
            ILogger<SchILDViewModel> logger)
            : base(logger)
        {
            this.schilder = schilder;
            this.kurs42Service = kurs42Service;
            this.schildSettings = schildSettings;
            this.untisSettings = untisSettings;
            this.csvSettings = csvSettings;
            this.fileDialogService = fileDialogService;
            this.viewDialogService = viewDialogService;
            this.stundenplan = stundenplan;
            this.logger = logger;
        }

        [ObservableProperty]
        public partial ViewModelCollection<Student, SchülerViewModel>? SchülerSource { get; private set; }
        [ObservableProperty]
        public partial int AnzahlSchueler { get; private set; }
        [ObservableProperty]
        public partial int AnzahlMitNoten { get; private set; }
        [ObservableProperty]
        public partial int AnzahlMitKurswahlen { get; private set; }
        [ObservableProperty]
        private int selectedAnsicht = 0;

        public override bool IsEnabled { get => base.IsEnabled; }

        public override void OnNavigatedTo(object? extraData = null)
        {
            base.OnNavigatedTo(extraData);

            // Rebuilt on each navigation, wrapping every Student in a SchülerViewModel; students
            // named "?" are left out, and UpdateKennzahlen applies the same filter so the counters
            // agree with the listed rows.
            SchülerSource = new(stundenplan.Studenten, filter: schüler => schüler.Name != "?");
            UpdateKennzahlen();
        }

        /// <summary>Reagiert auf den Planstatus wechsel. Falls ein Plan aktiv ist, die Buttons einschalten.</summary>
        /// <param name="message">Nachricht.</param>
        public void Receive(PlanStatusChangedMessage message)
        {
            // Five commands depend on IsPlanActive, so each must re-evaluate CanExecute here;
            // ImportFromKurs42 has no CanExecute and needs no notice.
            OnPropertyChanged(nameof(IsEnabled));
            ExportSchuelerCommand.NotifyCanExecuteChanged();
            ExportLaufbahndatenCommand.NotifyCanExecuteChanged();
            ExportNotenToSchildCommand.NotifyCanExecuteChanged();
            ImportNotenFromWebUntisCommand.NotifyCanExecuteChanged();
            ImportLuPOStudentsFromSchildCommand.NotifyCanExecuteChanged();

            UpdateKennzahlen();
        }

        private void UpdateKennzahlen()
        {
            // With no active plan all three counters are reset to 0 instead of counting stale
            // data.
            if(!stundenplan.IsActive)
            {
                AnzahlMitNoten = AnzahlMitKurswahlen = AnzahlSchueler = 0;
                return;
            }

            // Same "?" filter as SchülerSource; e.g. 30 students, 2 of them named "?", 20 with
            // grade entries gives AnzahlSchueler 28 and AnzahlMitNoten 20 (assuming no "?" student
            // has grades).
            var schüler = stundenplan.Studenten.Where(s => s.Name != "?").ToList();
            var periode = stundenplan.Periode;

            AnzahlSchueler = schüler.Count;
            AnzahlMitNoten = schüler.Count(s => s.NotenEintragungen.Count > 0);
            AnzahlMitKurswahlen =
                periode != null ? schüler.Count(s => s.Kurswahlen[periode]?.Count > 0) : 0;
        }

        /// <summary>
        /// False both when the "BETA" switch is unset and when it is set to false.
        /// </summary>
        public static bool IsBeta
            => AppContext.TryGetSwitch("BETA", out var isBeta) && isBeta;

        // Hilfsmethode für die Default-Ordner
        private static string CheckDirectory(string directory)
            => !string.IsNullOrEmpty(directory) && !Directory.Exists(directory) ? "" : directory;

        private bool IsPlanActive => stundenplan.IsActive;

        [RelayCommand(CanExecute = nameof(IsPlanActive))]
        private async Task ExportLaufbahndaten()
        {
            var directory = untisSettings.Value.ImportExportDirectory;
            // A stored directory that no longer exists is replaced by an empty one, the same check
            // as CheckDirectory.
            if(!string.IsNullOrEmpty(directory) && !Directory.Exists(directory))
                directory = string.Empty;

            directory = await fileDialogService.BrowseFolderAsync(new BrowseFolderOptions(directory, "Exportverzeichnis für Laufbahndaten")).ConfigureAwait(true);
        }

        [RelayCommand(CanExecute = nameof(IsPlanActive))]
        private async Task ImportNotenFromWebUntis()
        {
            var options = new PickFileOptions(
                "MarkOverview.xls",
                "Noten-Export aus WebUntis öffnen",
                "Noten-Datei (.xls)|*.xls|Alle Dateien (*.*)|*.*",
                ".xls",
                CheckDirectory(schildSettings.Value.ExportDirectory)
            );
            // A null result, such as a cancelled dialog, skips the import; afterwards the counters
            // are recomputed because the import changes grade entries.
            if(await fileDialogService.PickSingleFileAsync(options).ConfigureAwait(true) is { } filePath)
            {
                schilder.ImportNotenFromWebUntis(stundenplan, filePath);
                UpdateKennzahlen();
            }
        }

        [RelayCommand(CanExecute = nameof(IsPlanActive))]
        private async Task ExportNotenToSchildAsync()
        {
            // The year is prefilled from the plan's Schuljahr; the save dialog only follows when
            // the year and quarter dialog returns true.
            var viewModel = new JahrQuartalViewModel(stundenplan.Schuljahr);
            if(await viewDialogService.ShowDialogAsync<JahrQuartalViewModel>(viewModel, "Schuljahr und Quartal").ConfigureAwait(true))
                await ExportNotenAsync(viewModel.Jahr, viewModel.Quartal).ConfigureAwait(true);
        }

        private async Task ExportNotenAsync(string jahr, int quartal)
        {
            // Unlike the other commands, the save dialog starts in the user's Documents folder
            // rather than a configured directory.
            var options = new PickFileOptions(
                "SchuelerLeistungsdaten.dat",
                "Noten für Schild-NRW speichern",
                "Schüler Leistungsdaten Datei (.dat)|*.dat|Alle Dateien (*.*)|*.*",
                ".dat",
                Environment.GetFolderPath(Environment.SpecialFolder.MyDocuments)
            );
            if(await fileDialogService.PickSaveFileAsync(options).ConfigureAwait(true) is { } filePath)
                schilder.ExportNotenToSchild(stundenplan, jahr, quartal, filePath);
        }

        /// <summary>
        /// Studentendatensätze in Datei exportieren.
        /// </summary>
        [RelayCommand(CanExecute = nameof(IsPlanActive))]
        private async Task ExportSchueler()
        {
            logger.LogMethod(LogLevel.Debug);

            var options = new PickFileOptions(
                "GPU010.TXT",
                "Export DIF-Datei Schüler",
                "Textdateien (*.txt)|*.txt|Alle Dateien (*.*)|*.*",
                ".TXT",
                CheckDirectory(untisSettings.Value.ImportExportDirectory)
            );
            // Writes the plan's student collection with the configured CSV settings; a cancelled
            // dialog writes nothing.
            if(await fileDialogService.PickSaveFileAsync(options).ConfigureAwait(true) is { } filePath)
                stundenplan.Studenten.Export(filePath, csvSettings.Value, null);
        }

        /// <summary>
        /// Exportierte Student- und Kursdaten aus <see href="https://kursplaner.de">Kurs 42</see> importieren.
        /// </summary>
        [RelayCommand]
        private async Task ImportFromKurs42()
        {
            logger.LogMethod(LogLevel.Debug);

            // This command has no CanExecute, so it runs even without an active plan and works
            // only on the chosen folder.
            var directory = schildSettings.Value.Kurs42_ExportDirectory;
            if(!string.IsNullOrEmpty(directory) && !Directory.Exists(directory))
                directory = "";

            var options = new BrowseFolderOptions(directory, "Verzeichnis der Kurs 42-Exporte");
            // The dialog result, or null, is stored back in directory; the conversion runs only
            // for a non-null folder.
            if((directory = await fileDialogService.BrowseFolderAsync(options).ConfigureAwait(true) is { } dir ? dir : null) is not null)
                kurs42Service.ConvertFromKurs42(directory);
        }

        [RelayCommand(CanExecute = nameof(IsPlanActive))]
        private async Task ImportLuPOStudentsFromSchild()
        {
            logger.LogMethod(LogLevel.Debug);

            var options = new PickFileOptions(
                "Schueler_IDs.DAT",
                "Schüler-Export (LuPO Schnittstelle) aus SchiLD-NRW öffnen",
                "Schüler-Datei (.DAT)|*.DAT|Alle Dateien (*.*)|*.*",
                ".DAT",
                CheckDirectory(schildSettings.Value.ExportDirectory)
            );
            if(await fileDialogService.PickSingleFileAsync(options).ConfigureAwait(true) is { } filePath)
            {
                schilder.ImportLuPOSchülerFromSchild(stundenplan, filePath);
                // Refresh makes the list pick up the imported students; SchülerSource is null
                // until the page has been navigated to, hence the null-conditional call.
                SchülerSource?.Refresh();
                UpdateKennzahlen();
            }
        }
    }
}
