/*
 * Exposes relay commands that open list windows, export files and launch external programs, all
 * for the one Stundenplan injected at construction. Plan state arrives through two messages. A
 * status change rebuilds or disposes the Anrechnungsgrund collection, clears the cached period
 * list and re-raises every gated command's CanExecute. A period change refreshes Periode and the
 * export command. Most commands are gated on Stundenplan.IsActive, and the window helpers give
 * each window an initial item list plus a factory that re-runs the same query against the plan as
 * it is at call time.
 */
using CommunityToolkit.Mvvm.Input;
using CommunityToolkit.Mvvm.Messaging;
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.Hosting;
using Microsoft.Extensions.Logging;
using ZALVOTRO.Collections;
using ZALVOTRO.ComponentModel.MVVM;
using ZALVOTRO.Extensions.Settings;
using ZALVOTRO.School.Untis;
using ZALVOTRO.Text.CSV;
using ZALVOTRO.UI.Contracts.Services;
using ZALVOTRO.UntisTool.Messages;
using ZALVOTRO.UntisTool.Models;
using ZALVOTRO.UntisTool.Services;
using ZALVOTRO.UntisTool.ViewModels;
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading.Tasks;

namespace ZALVOTRO.UntisTool.Modul.Untis.ViewModels
{
    public sealed partial class UntisViewModel : ModulViewModel, IRecipient<PlanStatusChangedMessage>, IRecipient<PlanPeriodeChangedMessage>, IDisposable
    {
        /// <summary>
        /// Read for the "TempDir" and "LogFilePath" keys used by the folder and log-file commands.
        /// </summary>
        private readonly IConfiguration _configuration;
        /// <summary>
        /// Supplies the program path that OpenUntis expands and launches.
        /// </summary>
        private readonly ISetting<UntisSettings> _settings;
        private readonly IMessageBoxService _messageBoxService;
        /// <summary>
        /// Passed unchanged to every export call in ExportGPU.
        /// </summary>
        private readonly ISetting<CSVFileSettings> _exportSettings;
        private readonly IFileDialogService _fileDialogService;
        private readonly IViewDialogService _viewDialogService;
        private readonly IWindowService _windowService;
        /// <summary>
        /// Source of the plan-independent tables shown by the commands that have no CanExecute
        /// guard.
        /// </summary>
        private readonly LookupService _lookupService;

        public UntisViewModel(
            Stundenplan studenplan,
            IConfiguration configuration,
            ISetting<UntisSettings> settings,
            IMessageBoxService messageBoxService,
            ISetting<CSVFileSettings> exportSettings,
            IFileDialogService fileDialogService,
            IViewDialogService viewDialogService,
            IWindowService windowService,
            LookupService lookupService,
            ILogger<UntisViewModel> logger) : base(logger)
        {
            _configuration = configuration;
            _settings = settings;
            _messageBoxService = messageBoxService;
            _exportSettings = exportSettings;
            _fileDialogService = fileDialogService;
            _viewDialogService = viewDialogService;
            _windowService = windowService;
            _lookupService = lookupService;

            // Assigned once and exposed get-only, so every command and message handler works on
            // this same plan object for the view model's lifetime.
            this.Stundenplan = studenplan;
        }

        private bool _disposedValue;
        /// <summary>
        /// Lives only while the plan is active: Receive creates it when IsActive is true, and it is
        /// disposed and nulled when IsActive turns false or this view model is disposed.
        /// </summary>
        private ViewModelCollection<Anrechnungsgrund, AnrechnungsgrundViewModel>? _anrechnungsgründeSource;

        /// <summary>
        /// Managed resources are released only when disposing is true, and the flag is set in
        /// either case, so a second call does nothing.
        /// </summary>
        private void Dispose(bool disposing)
        {
            if (!this._disposedValue)
            {
                if (disposing)
                {
                    this._anrechnungsgründeSource?.Dispose();
                    this._anrechnungsgründeSource = null;
                }
                _disposedValue = true;
            }
        }

        public void Dispose()
        {
            Dispose(disposing: true);
            GC.SuppressFinalize(this);
        }
        /// <summary>
        /// Visible only when the base allows it and the AppContext switch "DEBUG" is present and
        /// set to true; when the switch is absent, TryGetSwitch returns false and the module stays
        /// hidden.
        /// </summary>
        public override bool IsVisible
            => (base.IsVisible && AppContext.TryGetSwitch("DEBUG", out bool isDebug) && isDebug);

        protected override void OnActivated()
        {
            base.OnActivated();

            // Re-raises the state properties and re-evaluates the command guards, so the UI
            // reflects the plan state at the moment of activation.
            OnPropertyChanged(nameof(this.IsEnabled));
            OnPropertyChanged(nameof(this.IsVisible));

            NotifyCommandsCanExecuteChanged();
        }

        public void Receive(PlanStatusChangedMessage message)
        {
            ArgumentNullException.ThrowIfNull(message);

            if (message.IsActive)
            {
                // Wraps the plan's Anrechnungsgründe in a new view model collection for the plan
                // that just became active.
                this._anrechnungsgründeSource = new ViewModelCollection<Anrechnungsgrund, AnrechnungsgrundViewModel>(Stundenplan.Anrechnungsgründe);
            }
            else
            {
                this._anrechnungsgründeSource?.Dispose();
                this._anrechnungsgründeSource = null;
            }
            // Cleared in both branches so the next PeriodenSource read rebuilds from the plan's
            // current Perioden instead of returning view models from the previous plan.
            this._periodenSource = null;

            // Raised after the state change, so bindings and CanExecute guards read the new
            // IsActive value.
            OnPropertyChanged(nameof(this.PeriodenSource));
            OnPropertyChanged(nameof(this.IsEnabled));
            NotifyCommandsCanExecuteChanged();
        }

        /// <summary>
        /// The generated commands do not observe IsPlanActive or Periode, so their guards re-run
        /// only when NotifyCanExecuteChanged is raised. A command added with such a guard needs an
        /// entry here to follow plan changes.
        /// </summary>
        private void NotifyCommandsCanExecuteChanged()
        {
            this.AbsenzenCommand.NotifyCanExecuteChanged();
            this.AbsenzgruendeCommand.NotifyCanExecuteChanged();
            this.AnrechnungenCommand.NotifyCanExecuteChanged();
            this.AnrechnungsgruendeCommand.NotifyCanExecuteChanged();
            this.BeschreibungenCommand.NotifyCanExecuteChanged();
            this.EinstellungenCommand.NotifyCanExecuteChanged();
            this.ExportGPUCommand.NotifyCanExecuteChanged();
            this.FerienCommand.NotifyCanExecuteChanged();
            this.FaecherStammdatenCommand.NotifyCanExecuteChanged();
            this.FaecherUnterrichtCommand.NotifyCanExecuteChanged();
            this.ImportGPUCommand.NotifyCanExecuteChanged();
            this.ImportPlatformSchuelerCommand.NotifyCanExecuteChanged();
            this.KlassenStammdatenCommand.NotifyCanExecuteChanged();
            this.KlassenStundenplanCommand.NotifyCanExecuteChanged();
            this.KlassenUnterrichtCommand.NotifyCanExecuteChanged();
            this.KlausurenCommand.NotifyCanExecuteChanged();
            this.KurseinheitenCommand.NotifyCanExecuteChanged();
            this.LehrerStammdatenCommand.NotifyCanExecuteChanged();
            this.LehrerUnterrichtCommand.NotifyCanExecuteChanged();
            this.OpenUntisCommand.NotifyCanExecuteChanged();
            this.PeriodenCommand.NotifyCanExecuteChanged();
            this.RaeumeStammdatenCommand.NotifyCanExecuteChanged();
            this.RaeumeUnterrichtCommand.NotifyCanExecuteChanged();
            this.SchuelergruppenCommand.NotifyCanExecuteChanged();
            this.StudentenCommand.NotifyCanExecuteChanged();
            this.StundenFreiCommand.NotifyCanExecuteChanged();
            this.UnterrichtAlleCommand.NotifyCanExecuteChanged();
            this.UnterrichtsfolgenCommand.NotifyCanExecuteChanged();
            this.UnterrichtsgruppenCommand.NotifyCanExecuteChanged();
            this.VeranstaltungenCommand.NotifyCanExecuteChanged();
            this.VertretungenCommand.NotifyCanExecuteChanged();
            this.ZeitrasterCommand.NotifyCanExecuteChanged();
        }

        public void Receive(PlanPeriodeChangedMessage message)
        {
            // ExportGPU's guard reads Stundenplan.Periode, so it must be re-queried together with
            // the Periode binding whenever the period changes.
            OnPropertyChanged(nameof(this.Periode));
            this.ExportGPUCommand.NotifyCanExecuteChanged();
        }

        public Stundenplan Stundenplan
        { get; }

        /// <summary>
        /// Passes straight through to the plan, so setting it changes the period that every Create
        /// helper and every export reads.
        /// </summary>
        public Periode Periode
        {
            get => Stundenplan.Periode;
            set => Stundenplan.Periode = value;
        }

        /// <summary>
        /// Built on the first read and cached until a status message clears it. For example, a plan
        /// with three Perioden yields three PeriodeViewModel instances, created once.
        /// </summary>
        private List<PeriodeViewModel>? _periodenSource;
        public IReadOnlyList<PeriodeViewModel> PeriodenSource =>
            this._periodenSource ??= [.. from periode in Stundenplan.Perioden select new PeriodeViewModel(periode)];

        /// <summary>
        /// Each KlasseViewModel is bound to the period that is current at call time; with no
        /// Periode the method returns an empty list rather than building view models without one.
        /// </summary>
        private List<KlasseViewModel> CreateKlassen()
        {
            var periode = Stundenplan.Periode;
            return periode is null ? []
                : [.. from klasse in Stundenplan.Klassen select new KlasseViewModel(klasse, periode)];
        }

        private List<LehrerViewModel> CreateLehrer()
        {
            // Follows the same period rule as CreateKlassen, applied to the plan's Lehrer.
            var periode = Stundenplan.Periode;
            return periode is null ? []
                : [.. from lehrer in Stundenplan.Lehrer select new LehrerViewModel(lehrer, periode)];
        }

        private List<RaumViewModel> CreateRäume()
        {
            // Follows the same period rule, applied to the plan's Räume.
            var periode = Stundenplan.Periode;
            return periode is null ? []
                : [.. from raum in Stundenplan.Räume select new RaumViewModel(raum, periode)];
        }

        private List<StudentViewModel> CreateStudenten()
        {
            // Not bound to a period, so it yields one StudentViewModel per student even when no
            // Periode is selected.
            return [.. from student in Stundenplan.Studenten select new StudentViewModel(student)];
        }

        private List<KurseinheitViewModel> CreateKurseinheiten()
        {
            return [];
        }

        /// <summary>
        /// Flattens the rows of every Unterricht in the current period into one list. For example,
        /// two Unterrichte with three and two rows give five UnterrichtsZeile entries; with no
        /// period the list is empty.
        /// </summary>
        private List<UnterrichtsZeile> CreateUnterrichtsZeilen()
        {
            var periode = Stundenplan.Periode;
            return periode is null ? []
                : [.. from unterricht in periode.Unterrichte from zeile in unterricht.Rows select zeile];
        }

        /// <summary>
        /// Backs the CanExecute of most commands and is evaluated only when NotifyCanExecuteChanged
        /// is raised.
        /// </summary>
        private bool IsPlanActive
            => Stundenplan.IsActive;

        /// <summary>
        /// Invokes items twice: once inside the stored factory and once for the initial
        /// ItemsSource. Each call builds a new list, so the factory reads the plan as it is when it
        /// runs. planGebunden is copied to ClosesOnPlanChange, and the lookup-table commands pass
        /// false because their data does not come from the plan.
        /// </summary>
        private void ShowCustom<T>(string title, Func<IEnumerable<T>> items, bool planGebunden = true)
        {
            _windowService.ShowWindow<UntisCustomViewModel<T>>(vm =>
            {
                vm.Title = title;
                vm.ItemsFactory = () => [.. items()];
                vm.ClosesOnPlanChange = planGebunden;
                vm.ItemsSource = [.. items()];
            }, forceNew: true);
        }

        /// <summary>
        /// Unlike ShowCustom, this stores the factory as given and assigns its result directly, so
        /// callers pass a factory that already returns a built list, such as a ToList query or a
        /// Create method.
        /// </summary>
        private void ShowStammdaten(string title, Func<IEnumerable> items)
        {
            _windowService.ShowWindow<UntisDataViewModel>(vm =>
            {
                vm.Title = title;
                vm.ItemsFactory = items;
                vm.ItemsSource = items();
            }, forceNew: true);
        }

        /// <summary>
        /// elemente is captured as the collection passed in, while the rows are recomputed from the
        /// current period on each factory call. Each element becomes one entry holding its name and
        /// the rows for which gehörtZu is true, for example a Fach with every row whose Fach equals
        /// it.
        /// </summary>
        private void ShowUnterrichte<TElement>(string title, IEnumerable<TElement> elemente, Func<TElement, string> name, Func<TElement, UnterrichtsZeile, bool> gehörtZu)
        {
            List<UnterrichtsElementViewModel> CreateElemente()
            {
                var zeilen = this.CreateUnterrichtsZeilen();
                return [.. from element in elemente select new UnterrichtsElementViewModel(name(element), from zeile in zeilen where gehörtZu(element, zeile) select zeile)];
            }

            _windowService.ShowWindow<UntisUnterrichteViewModel>(vm =>
            {
                vm.Title = title;
                vm.ItemsFactory = CreateElemente;
                vm.ItemsSource = CreateElemente();
            }, forceNew: true);
        }

        [RelayCommand(CanExecute = nameof(IsPlanActive))]
        private async Task Einstellungen()
        {
            UntisEinstellungenViewModel vm = new(Stundenplan);
            // ConfigureAwait(true) resumes on the captured UI context after the dialog closes.
            await _viewDialogService.ShowDialogAsync(vm).ConfigureAwait(true);
        }

        /// <summary>
        /// Requires a GPU code and a selected period; the guard does not look at IsActive.
        /// </summary>
        bool CanExportGPU(string? parameter)
            => parameter != null && Stundenplan.Periode != null;

        [RelayCommand(CanExecute = nameof(CanExportGPU))]
        private async Task ExportGPU(string parameter)
        {
            ArgumentNullException.ThrowIfNull(parameter);

            // Because the guard skips IsActive, an inactive plan is rejected here with an
            // exception.
            if (!Stundenplan.IsActive)
                throw new InvalidOperationException($"Kein Plan aktiv!");

            if (Stundenplan.Periode == null)
                throw new InvalidOperationException($"Keine Periode!");

            // Maps the code to the category shown in the dialog title; an unknown code throws
            // here, before any dialog opens.
            string kategorie = parameter switch
            {
                "GPU002" => "Unterricht",
                "GPU005" => "Räume",
                "GPU010" => "Studenten",
                "GPU012" => "Absenzgründe",
                "GPU015" => "Kurswahlen der Studenten",
                "GPU018" => "Ferien",
                _ => throw new InvalidOperationException($"Kann GPU \"{parameter}\" nicht exportieren!")
            };

            // For example, "GPU005" proposes "GPU005.TXT" with the title "Export DIF-Datei Räume".
            // The filter string is label|pattern pairs: a TXT filter first, then all files.
            PickFileOptions pickFileOptions = new(
                $"{parameter}.TXT",
                $"Export DIF-Datei {kategorie}",
                "Export DIF-Datei (*.TXT)|*.TXT|Alle Dateien (*.*)|*.*",
                $".TXT", null);

            string? speicherdatei = await _fileDialogService.PickSaveFileAsync(pickFileOptions).ConfigureAwait(true);
            // A null result means the dialog was cancelled, and nothing is written.
            if (speicherdatei != null)
            {
                var csvSettings = _exportSettings.Value;
                // Uses the same codes as the mapping above, so any code that passed it reaches a
                // case here. GPU002 reads the period's Unterrichte, GPU005 passes the period along
                // with the Räume, and GPU015 is written by the plan itself.
                switch (parameter)
                {
                    case "GPU002":
                        Stundenplan.Periode.Unterrichte.Export(speicherdatei, csvSettings);
                        break;
                    case "GPU005":
                        Stundenplan.Räume.Export(speicherdatei, Stundenplan.Periode, csvSettings);
                        break;
                    case "GPU010":
                        Stundenplan.Studenten.Export(speicherdatei, csvSettings);
                        break;
                    case "GPU012":
                        Stundenplan.Absenzgründe.Export(speicherdatei, csvSettings);
                        break;
                    case "GPU015":
                        Stundenplan.ExportGPU015(speicherdatei, csvSettings);
                        break;
                    case "GPU018":
                        Stundenplan.Ferien.Export(speicherdatei, csvSettings);
                        break;
                }
            }
        }

        bool CanImportGPU(string? parameter)
            => parameter != null && Periode != null && false;

        [RelayCommand(CanExecute = nameof(CanImportGPU))]
        private void ImportGPU(string? parameter)
        {
        }

        [RelayCommand(CanExecute = nameof(IsPlanActive))]
        private void Absenzen()
        {
            this.ShowCustom("Absenzen", () => Stundenplan.Absenzen.Select(absenz => new AbsenzViewModel(absenz)), planGebunden: true);
        }

        [RelayCommand(CanExecute = nameof(IsPlanActive))]
        private void Absenzgruende()
        {
            this.ShowCustom("Absenzgründe", () => Stundenplan.Absenzgründe.Select(absenzgrund => new AbsenzgrundViewModel(absenzgrund)), planGebunden: true);
        }

        [RelayCommand]
        private void AbsenzgruendeZALVOTRO()
        {
            // Shows the lookup service's table rather than the plan's, so it has no plan guard and
            // passes planGebunden false.
            this.ShowCustom("Absenzgründe", () => this._lookupService.AbsenzgründeZALVOTRO.Select(absenzgrund => new AbsenzgrundViewModel(absenzgrund)), planGebunden: false);
        }

        [RelayCommand(CanExecute = nameof(IsPlanActive))]
        private void Anrechnungen()
        {
            this.ShowCustom("Anrechnungen", () => Stundenplan.Anrechnungen.Select(anrechnung => new AnrechnungViewModel(anrechnung)), planGebunden: true);
        }

        [RelayCommand(CanExecute = nameof(IsPlanActive))]
        private void Anrechnungsgruende()
        {
            this.ShowCustom("Anrechnungsgründe", () => Stundenplan.Anrechnungsgründe.Select(m => new AnrechnungsgrundViewModel(m)), planGebunden: true);
        }

        [RelayCommand]
        private void AnrechnungsgruendeNRW()
        {
            this.ShowCustom("Anrechnungsgründe NRW", () => _lookupService.AnrechnungsgründeNRW.Select(m => new AnrechnungsgrundViewModel(m)), planGebunden: false);
        }

        [RelayCommand(CanExecute = nameof(IsPlanActive))]
        private void Beschreibungen()
        {
            this.ShowCustom("Beschreibungen", () => Stundenplan.Beschreibungen.Select(m => new BeschreibungViewModel(m)), planGebunden: true);
        }

        [RelayCommand(CanExecute = nameof(IsPlanActive))]
        private void FaecherStammdaten()
        {
            // ToList builds the list because ShowStammdaten assigns the factory's result directly.
            ShowStammdaten("Stammdaten Fächer", () => Stundenplan.Fächer.Select(fach => new FachViewModel(fach)).ToList());
        }

        [RelayCommand(CanExecute = nameof(IsPlanActive))]
        private void FaecherUnterricht()
        {
            // Lists every Fach of the plan with the rows whose Fach is that Fach.
            ShowUnterrichte("Unterricht Fächer", Stundenplan.Fächer, fach => fach.Name, (fach, zeile) => zeile.Fach == fach);
        }

        [RelayCommand(CanExecute = nameof(IsPlanActive))]
        private void Ferien()
        {
            this.ShowCustom("Ferien", () => Stundenplan.Ferien.Select(m => new FerienViewModel(m)), planGebunden: true);
        }

        [RelayCommand]
        private void FerienNRW()
        {
            this.ShowCustom("", () => _lookupService.FerienNRW.Select(m => new FerienViewModel(m)), planGebunden: false);
        }

        [RelayCommand(CanExecute = nameof(IsPlanActive))]
        private void KlassenStammdaten()
        {
            // Passes the method group, so each factory call builds KlasseViewModel instances for
            // the period current at that moment.
            ShowStammdaten("Stammdaten Klasse", CreateKlassen);
        }

        [RelayCommand(CanExecute = nameof(IsPlanActive))]
        private void KlassenStundenplan()
        {
            // Reuses CreateKlassen from the Stammdaten window, shown here in the generic custom
            // window instead.
            this.ShowCustom("Klassen Stundenplan", () => CreateKlassen(), planGebunden: true);
        }

        [RelayCommand(CanExecute = nameof(IsPlanActive))]
        private void KlassenUnterricht()
        {
            // A row can name several Klassen, so one row may appear under more than one Klasse.
            ShowUnterrichte("Unterricht Klassen", Stundenplan.Klassen, klasse => klasse.Name, (klasse, zeile) => zeile.Klassen.Contains(klasse));
        }

        [RelayCommand(CanExecute = nameof(IsPlanActive))]
        private void Klausuren()
        {
            this.ShowCustom("Klausuren", () => Stundenplan.Klausuren.Select(m => new KlausurViewModel(m)), planGebunden: true);
        }

        [RelayCommand(CanExecute = nameof(IsPlanActive))]
        private void Kurseinheiten()
        {
            this.ShowCustom("Kurseinheiten", () => CreateKurseinheiten(), planGebunden: true);
        }

        [RelayCommand(CanExecute = nameof(IsPlanActive))]
        private void LehrerStammdaten()
        {
            ShowStammdaten("Stammdaten Lehrer", CreateLehrer);
        }

        [RelayCommand(CanExecute = nameof(IsPlanActive))]
        private void LehrerUnterricht()
        {
            // Each row names one Lehrer, matched by equality with the listed Lehrer.
            ShowUnterrichte("Unterricht Lehrer", Stundenplan.Lehrer, lehrer => lehrer.Name, (lehrer, zeile) => zeile.Lehrer == lehrer);
        }

        [RelayCommand(CanExecute = nameof(IsPlanActive))]
        private void OpenUntis()
        {
            // Environment variables in the configured path are expanded first; for example, a path
            // starting with %ProgramFiles% resolves to the real folder before the existence check.
            string programm = Environment.ExpandEnvironmentVariables(_settings.Value.Program);
            if (!File.Exists(programm))
            {
                _messageBoxService.Warning($"Untis Programm nicht gefunden! Bitte in den Optionen eintragen\n\n.Aktuell eingetragen: \"{_settings.Value.Program}\"");
                return;
            }

            // Both files are checked before starting, so a missing file produces a warning and an
            // early return.
            if (!File.Exists(Stundenplan.FileName))
            {
                _messageBoxService.Warning($"Untis Datei \"{Stundenplan.FileName}\" nicht gefunden");
                return;
            }

            // The using block releases only the Process object after Start; the started program
            // keeps running.
            using (System.Diagnostics.Process process = new())
            {
                process.StartInfo.FileName = programm;
                // The quotes keep a plan file path that contains spaces as a single argument.
                process.StartInfo.Arguments = $"\"{Stundenplan.FileName}\"";
                process.EnableRaisingEvents = true;

                process.Start();
            }
        }

        [RelayCommand]
        private void OpenUntisExport()
        {
            // Does nothing when the key is missing or the expanded folder does not exist.
            string? exportFolder = _configuration["TempDir"];
            if (exportFolder != null)
            {
                exportFolder = Environment.ExpandEnvironmentVariables(exportFolder);
                if (Directory.Exists(exportFolder))
                {
                    System.Diagnostics.Process.Start("explorer.exe", exportFolder);
                }
            }
        }

        [RelayCommand]
        private void OpenLogFile()
        {
            // A missing key leaves the path null, and File.Exists(null) returns false, so the
            // command then does nothing.
            string? logFilePath = _configuration["LogFilePath"];
            if (logFilePath != null)
                logFilePath = Environment.ExpandEnvironmentVariables(logFilePath);

            if (File.Exists(logFilePath))
            {
                // UseShellExecute opens the file with the program associated with its extension.
                System.Diagnostics.Process.Start(new System.Diagnostics.ProcessStartInfo(logFilePath) { UseShellExecute = true });
            }
        }

        [RelayCommand(CanExecute = nameof(IsPlanActive))]
        private void Perioden()
        {
            // Unlike PeriodenSource, this list is rebuilt on every factory call rather than
            // cached.
            this.ShowCustom("Perioden", () => Stundenplan.Perioden.Select(m => new PeriodeViewModel(m)), planGebunden: true);
        }

        [RelayCommand(CanExecute = nameof(IsPlanActive))]
        private void RaeumeStammdaten()
        {
            ShowStammdaten("Stammdaten Räume", CreateRäume);
        }

        [RelayCommand(CanExecute = nameof(IsPlanActive))]
        private void RaeumeUnterricht()
        {
            // Rows are matched through their Fachräume, so a row with several rooms appears under
            // each of them.
            ShowUnterrichte("Unterricht Räume", Stundenplan.Räume, raum => raum.Name, (raum, zeile) => zeile.Fachräume.Contains(raum));
        }

        [RelayCommand(CanExecute = nameof(IsPlanActive))]
        private void Studenten()
        {
            ShowStammdaten("Stammdaten Studenten", CreateStudenten);
        }

        [RelayCommand(CanExecute = nameof(IsPlanActive))]
        private void Schuelergruppen()
        {
            this.ShowCustom("Schülergruppen", () => Stundenplan.Schülergruppen.Select(m => new SchülergruppeViewModel(m)), planGebunden: true);
        }

        [RelayCommand(CanExecute = nameof(IsPlanActive))]
        private void StundenFrei()
        {
            this.ShowCustom("Stunden Unterrichtsfrei", () => Stundenplan.StundenFrei.Select(stundeFrei => new StundeFreiViewModel(stundeFrei)), planGebunden: true);
        }

        [RelayCommand(CanExecute = nameof(IsPlanActive))]
        private void UnterrichtAlle()
        {
            _windowService.ShowWindow<UntisUnterrichteViewModel>(vm =>
            {
                vm.Title = "Unterricht alle";
                // There is only one element, so the element selector is hidden.
                vm.IsElementSelectionVisible = false;
                // Both the factory and the initial source wrap every row of the current period in
                // a single element named "Alle".
                vm.ItemsFactory = () => [new UnterrichtsElementViewModel("Alle", [.. CreateUnterrichtsZeilen()])];
                vm.ItemsSource = [new UnterrichtsElementViewModel("Alle", [.. CreateUnterrichtsZeilen()])];
            }, forceNew: true);
        }

        [RelayCommand(CanExecute = nameof(IsPlanActive))]
        private void Unterrichtsfolgen()
        {
            // With no period, the factory returns an empty sequence instead of throwing on a null
            // Periode.
            this.ShowCustom("Unterrichtsfolgen", () => Stundenplan.Periode?.Unterrichtsfolgen.Select(m => new UnterrichtsfolgeViewModel(m)) ?? Enumerable.Empty<UnterrichtsfolgeViewModel>(), planGebunden: true);
        }

        [RelayCommand(CanExecute = nameof(IsPlanActive))]
        private void Unterrichtsgruppen()
        {
            this.ShowCustom("Unterrichtsgruppen", () => Stundenplan.UnterrichtsGruppen.Select(m => new UnterrichtsgruppeViewModel(m)), planGebunden: true);
        }

        [RelayCommand(CanExecute = nameof(IsPlanActive))]
        private void Veranstaltungen()
        {
            this.ShowCustom("Veranstaltungen", () => Stundenplan.Veranstaltungen.Select(m => new VeranstaltungViewModel(m)), planGebunden: true);
        }

        [RelayCommand(CanExecute = nameof(IsPlanActive))]
        private void Vertretungen()
        {
            this.ShowCustom("Vertretungen", () => Stundenplan.Vertretungen.Select(m => new VertretungViewModel(m)), planGebunden: true);
        }

        [RelayCommand(CanExecute = nameof(IsPlanActive))]
        private void Zeitraster()
        {
            _windowService.ShowWindow<ZeitrasterFensterViewModel>(vm =>
            {
                // Fills the window's Zeitraster collection with one view model per plan entry,
                // then preselects the first; an empty plan leaves SelectedZeitraster at its
                // default.
                vm.Zeitraster.Assign(Stundenplan.Zeitraster.Select(z => new ZeitrasterViewModel(z)));
                vm.SelectedZeitraster = vm.Zeitraster.FirstOrDefault();
            }, forceNew: true);
        }

        [RelayCommand(CanExecute = nameof(IsPlanActive))]
        private void ImportPlatformSchueler()
        {
            // Throws when the plan is inactive or has no period, even though the guard checks only
            // IsActive.
            if (!Stundenplan.IsActive)
                throw new InvalidOperationException($"Kein Plan aktiv!");

            if (Stundenplan.Periode == null)
                throw new InvalidOperationException($"Keine Periode!");
        }
    }
}
