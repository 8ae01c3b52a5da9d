/*
 * Backs a statistics page for a timetable. When the page is navigated to, it subscribes to the
 * user settings and the shared session context, sets the static minute factor and starts a
 * background calculation for the session's time range. The result lands in UntStatResult, and a
 * version counter discards stale runs. All bindings are then refreshed and the first school level
 * that has data is selected. Table properties read either the selected level's data or the whole
 * result. Date setters write into the session context, and a change of its Zeitraum triggers a new
 * calculation. Commands show the report and export a PDF of the selected level.
 */
#nullable disable
using CommunityToolkit.Mvvm.ComponentModel;
using CommunityToolkit.Mvvm.Input;
using CommunityToolkit.Mvvm.Messaging;
using ZALVOTRO.Core;
using ZALVOTRO.Extensions.Logging;
using ZALVOTRO.Extensions.Settings;
using ZALVOTRO.School;
using ZALVOTRO.School.NRW;
using ZALVOTRO.School.Untis;
using ZALVOTRO.UI.Contracts;
using ZALVOTRO.UI.Contracts.Services;
using ZALVOTRO.UntisTool.Messages;
using ZALVOTRO.UntisTool.Models;
using ZALVOTRO.UntisTool.Modul.UntStat.Models;
using ZALVOTRO.UntisTool.Modul.UntStat.Services;
using ZALVOTRO.UntisTool.ViewModels;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.Logging;

namespace ZALVOTRO.UntisTool.Modul.UntStat.ViewModels;

public sealed partial class UntStatViewModel : ModulViewModel, IRecipient<PlanStatusChangedMessage> {

	private Stundenplan _stundenplan;
	private UntStatService _untStatService;
	private ISetting<UserSettings> _userSettings;
	private IWindowService _windowService;
	private IFileDialogService _fileDialogService;
	private IMessageBoxService _messageBoxService;
	private UntStatPdfService _pdfService;
	private readonly UntStatSessionContext _sessionContext;

	private readonly IPageService _pageService;
	private readonly IServiceProvider _serviceProvider;
	private readonly ILogger<UntStatViewModel> _logger;

	/// <summary>
	/// Incremented each time a calculation starts; a finished calculation applies its result only
	/// if its captured number still equals this value.
	/// </summary>
	private int _updateVersion;
	/// <summary>
	/// Created lazily by UntStatBericht and then kept for the lifetime of this view model.
	/// </summary>
	private UntStatBerichtViewModel _bericht;

	public UntStatViewModel(
		Stundenplan stundenplan,
		UntStatService untStatService,
		ISetting<UserSettings> userSettings,
		IWindowService windowService,
		IFileDialogService fileDialogService,
		IMessageBoxService messageBoxService,
		UntStatPdfService pdfService,
		UntStatSessionContext sessionContext,
		IPageService pageService,
		IServiceProvider serviceProvider,
		ILogger<UntStatViewModel> logger)
		: base(logger) {
		_stundenplan = stundenplan;
		_untStatService = untStatService;
		_userSettings = userSettings;
		_windowService = windowService;
		_fileDialogService = fileDialogService;
		_messageBoxService = messageBoxService;
		_pdfService = pdfService;
		_sessionContext = sessionContext;
		_pageService = pageService;
		_serviceProvider = serviceProvider;
		_logger = logger;
		ZuordnungSelection = new MappingBereichSelection(serviceProvider, ZuordnungBereiche);
	}

	/// <summary>
	/// If UntisVersion is null, the lifted comparison yields null, which is not true, so the page
	/// is disabled.
	/// </summary>
	public override bool IsEnabled => base.IsEnabled && _stundenplan.IsActive && _stundenplan.UntisVersion?.Major >= 2019;

	public override void OnNavigatedFrom() {
		base.OnNavigatedFrom();

		// Mirrors the subscriptions in OnNavigatedTo; without this, handlers would stay attached
		// after leaving the page, and each later visit would add another copy, so every change
		// would start several calculations.
		_userSettings.Value.PropertyChanged -= UserSettings_PropertyChanged;
		_sessionContext.PropertyChanged -= SessionContext_PropertyChanged;

		ZuordnungSelection.Deactivate();
	}

	public override void OnNavigatedTo(object extraData) {
		base.OnNavigatedTo(extraData);

		_userSettings.Value.PropertyChanged += UserSettings_PropertyChanged;
		_sessionContext.PropertyChanged += SessionContext_PropertyChanged;

		// Minutes per period divided by 45: for example, 60 minutes gives a factor of about 1.333
		// and 45 gives 1. The property is static, so it is shared by every user of UntStatService.
		UntStatService.Faktor = _userSettings.Value.AnzahlMinuten / 45d;
		// Not awaited; the result arrives later and raises its own notifications.
		UpdateDataAsync();

		// The mapping selection is activated only when the page service returns no page type for
		// the class mapping list.
		if (_pageService.GetPageType(typeof(UntStatKlassenMappingListViewModel)) == null) {
			ZuordnungSelection.Activate();
		}

		// Makes the date pickers show the session's current range on each visit.
		OnZeitraumChanged();
	}

	public void Receive(PlanStatusChangedMessage message) {
		OnPropertyChanged(nameof(IsEnabled));
	}

	public IReadOnlyList<UntStatNotice> Notices => UntStatResult?.Notices;
	public int ErrorCount => UntStatResult?.ErrorCount ?? 0;
	public int WarningCount => UntStatResult?.WarningCount ?? 0;
	public bool HasProblems => ErrorCount + WarningCount > 0;
	public bool HasErrors => ErrorCount > 0;

	/// <summary>
	/// For example, 1 error and 3 warnings give "1 Fehler, 3 Warnungen"; with no problems the
	/// result is an empty string.
	/// </summary>
	public string ProblemSummary {
		get {
			var parts = new List<string>(2);
			if (ErrorCount > 0) {
				parts.Add(ErrorCount == 1 ? "1 Fehler" : $"{ErrorCount} Fehler");
			}
			if (WarningCount > 0) {
				parts.Add(WarningCount == 1 ? "1 Warnung" : $"{WarningCount} Warnungen");
			}
			return string.Join(", ", parts);
		}
	}

	private void UserSettings_PropertyChanged(object sender, PropertyChangedEventArgs e) {
		if (e.PropertyName == nameof(UserSettings.AnzahlMinuten)) {
			_logger.LogMethod(new { e.PropertyName });
			UntStatService.Faktor = _userSettings.Value.AnzahlMinuten / 45d;
			OnPropertyChanged(nameof(Stundenraster));
			UpdateDataAsync();
		}
	}

	private void SessionContext_PropertyChanged(object sender, PropertyChangedEventArgs e) {
		// The handler reacts only to a Zeitraum change raised by this view model's own session
		// context; other properties are ignored.
		if (sender == SessionContext && e.PropertyName == nameof(UntStatSessionContext.Zeitraum)) {
			UpdateDataAsync();
			OnZeitraumChanged();
		}
	}

	/// <summary>
	/// Declared async void, so every exception must be caught inside. ConfigureAwait(true) brings
	/// the continuation back to the calling context, where the property notifications are raised.
	/// </summary>
	private async void UpdateDataAsync() {
		// Captured before the background run, so the calculation uses the range as it was when
		// started, even if the range changes meanwhile.
		var zeitraum = _sessionContext.Zeitraum;
		var version = ++_updateVersion;
		_logger.LogMethod(LogLevel.Debug, new { zeitraum });

		try {
			var result = await Task.Run(() => _untStatService.CalculateStatistics(_stundenplan, zeitraum)).ConfigureAwait(true);

			// Ergebnis verwerfen, falls inzwischen eine neuere Berechnung gestartet wurde
			if (version != _updateVersion) {
				return;
			}

			UntStatResult = result;
			// An empty property name tells bindings that every property may have changed, which
			// refreshes all tables at once.
			OnPropertyChanged("");

			// Picks the first level with data in the order Primar, SekI, SekII. If no level has
			// data, the previous selection is kept.
			if (IsPrimarstufeEnabled) {
				UntStatStufe = SchulStufe.Primarstufe;
			} else if (IsSekundarstufe1Enabled) {
				UntStatStufe = SchulStufe.Sekundarstufe1;
			} else if (IsSekundarstufe2Enabled) {
				UntStatStufe = SchulStufe.Sekundarstufe2;
			}
		} catch (Exception ex) {
			_logger.LogMethod(LogLevel.Error, new { ex.Message });
		}
	}

	/// <summary>
	/// The notification re-evaluates ExportPdfCommand, whose CanExecute is IsData.
	/// </summary>
	[ObservableProperty]
	[NotifyCanExecuteChangedFor(nameof(ExportPdfCommand))]
	public partial UntStatResult UntStatResult { get; private set; }

	public UntStatBerichtViewModel UntStatBericht {
		get {
			if (_bericht == null) {
				_bericht = _serviceProvider.GetRequiredService<UntStatBerichtViewModel>();
				// Fills the new report with the current result; later results reach it through
				// OnUntStatResultChanged.
				InitializeBericht();
			}
			return _bericht;
		}
	}

	/// <summary>
	/// When this event has subscribers, ShowReport raises it instead of opening a separate window.
	/// </summary>
	public event EventHandler BerichtRequested;

	[ObservableProperty]
	private bool isBerichtAnsicht = false;

	private void InitializeBericht() {
		if (_bericht != null) {
			var result = UntStatResult;
			if (result != null) {
				_bericht.InitializeData(result.Report, result.Notices);
			}
		}
	}

	partial void OnUntStatResultChanged(UntStatResult value) {
		InitializeBericht();
	}

	public UntStatSessionContext SessionContext => _sessionContext;

	/// <summary>
	/// The level's enum value is cast to int and used as the index into Data, the same indices that
	/// PrimarData, SekIData and SekIIData read.
	/// </summary>
	private UntStatData UntStatData => UntStatResult?.Data[(int)UntStatStufe];

	public int AnzahlSchultage => UntStatResult?.AnzahlSchultage ?? 0;
	public int AnzahlAbsenzen => UntStatResult?.AnzahlAbsenzen ?? 0;
	public int AnzahlVeranstaltungen => UntStatResult?.AnzahlVeranstaltungen ?? 0;

	/// <summary>Tabelle <c>A</c> aus <see cref="UntStatData"/>.</summary>
	public ICollection<UntStatDataARow> A => UntStatData?.A;

	/// <summary>Tabelle <c>B1</c> aus <see cref="UntStatData"/>.</summary>
	public ICollection<DataRowB> B1 => UntStatData?.B1;

	/// <summary>Tabelle <c>B2</c> aus <see cref="UntStatData"/>.</summary>
	public ICollection<DataRowB> B2 => UntStatData?.B2;

	/// <summary>Tabelle <c>C</c> aus <see cref="UntStatData"/>.</summary>
	public ICollection<DataRowC> C => UntStatData?.C;

	/// <summary>Tabelle <c>D1</c> aus <see cref="UntStatResult"/>.</summary>
	public ICollection<UntStatDataDRow> D1 => UntStatResult?.D1;

	/// <summary>Tabelle <c>D2</c> aus <see cref="UntStatResult"/>.</summary>
	public ICollection<UntStatDataDRow> D2 => UntStatResult?.D2;

	/// <summary>Tabelle <c>D3</c> aus <see cref="UntStatResult"/>.</summary>
	public ICollection<UntStatDataDRow> D3 => UntStatResult?.D3;

	/// <summary>Tabelle <c>Z</c> aus <see cref="UntStatData"/>.</summary>
	public ICollection<UntStatDataZRow> Z => UntStatData?.Z;

	public UntStatData PrimarData => (UntStatResult?.Data[0]);
	public UntStatData SekIData => (UntStatResult?.Data[1]);
	public UntStatData SekIIData => (UntStatResult?.Data[2]);

	public bool IsPrimarstufe {
		get => (UntStatStufe == SchulStufe.Primarstufe);
		set {
			// Only assigning true has an effect: assigning false while selected sets the same
			// level again, which changes nothing. This fits radio-button bindings.
			if (value != IsPrimarstufe) UntStatStufe = SchulStufe.Primarstufe;
		}
	}
	/// <summary>
	/// A level counts as having data when the first row of its table A has a value above zero; this
	/// reads A[0], so A must not be empty.
	/// </summary>
	public bool IsPrimarstufeEnabled => PrimarData != null && PrimarData.A[0].Value > 0;

	public bool IsSekundarstufe1 {
		get => (UntStatStufe == SchulStufe.Sekundarstufe1);
		set {
			if (value != IsSekundarstufe1) UntStatStufe = SchulStufe.Sekundarstufe1;
		}
	}
	public bool IsSekundarstufe1Enabled => SekIData != null && SekIData.A[0].Value > 0;

	public bool IsSekundarstufe2 {
		get => (UntStatStufe == SchulStufe.Sekundarstufe2);
		set {
			if (value != IsSekundarstufe2) UntStatStufe = SchulStufe.Sekundarstufe2;
		}
	}
	public bool IsSekundarstufe2Enabled => SekIIData != null && SekIIData.A[0].Value > 0;

	public bool IsData => IsPrimarstufeEnabled || IsSekundarstufe1Enabled || IsSekundarstufe2Enabled;

	public bool Show4 => (_stundenplan.Schultyp == "G"
		|| _stundenplan.Schultyp == "PS");

	public bool Show56 => (_stundenplan.Schultyp != "G");

	public double Stundenraster => _userSettings.Value.AnzahlMinuten;

	public SchulStufe UntStatStufe {
		get => field;
		set {
			// Switching the level changes every table property, so all bindings are refreshed.
			if (SetProperty(ref field, value)) {
				OnPropertyChanged("");
			}
		}
	}

	public int SelectedTabIndex {
		get => field;
		set {
			if (SetProperty(ref field, value)) {
				// Tab 0 switches the session to weekly mode; any other tab index clears it.
				_sessionContext.Weekly = (value == 0);
			}
		}
	}

	public MappingBereichSelection ZuordnungSelection { get; }

	public static IReadOnlyList<MappingBereich> ZuordnungBereiche { get; } = [
		new MappingBereich("Klassen", typeof(UntStatKlassenMappingListViewModel)),
		new MappingBereich("Lehrkräfte", typeof(UntStatLehrkräfteMappingListViewModel)),
		new MappingBereich("Fächer", typeof(UntStatFächerMappingListViewModel)),
		new MappingBereich("Räume", typeof(UntStatRäumeMappingListViewModel)),
		new MappingBereich("Absenzgründe", typeof(UntStatAbsenzgründeMappingListViewModel)),
		];

	/// <summary>
	/// Views 1 and 2 select tabs 0 and 1. Moving from view 0 to either of them starts a
	/// recalculation; view 0 itself changes no tab.
	/// </summary>
	public int SelectedAnsicht {
		get => field;
		set {
			var oldValue = field;
			if (SetProperty(ref field, value)) {
				if (value == 1 || value == 2) {
					SelectedTabIndex = value - 1;
					if (oldValue == 0) {
						UpdateDataAsync();
					}
				}
			}
		}
	}

	[ObservableProperty]
	private int selectedTabelle;

	public DateTimeOffset? VonDatum {
		get => ToDateTimeOffset(_sessionContext.StartDate);
		set {
			// A null value is ignored and the time of day is dropped. The value is stored only
			// while the plan is active, and if that changes Zeitraum, the session handler
			// recalculates.
			if (value is not null) {
				var startDate = DateOnly.FromDateTime(value.Value.Date);
				if (_stundenplan.IsActive) {
					_sessionContext.StartDate = startDate;
				}
			}
		}
	}

	public DateTimeOffset? BisDatum {
		get => ToDateTimeOffset(_sessionContext.EndDate);
		set {
			if (value is not null) {
				var endDate = DateOnly.FromDateTime(value.Value.Date);
				if (_stundenplan.IsActive) {
					_sessionContext.EndDate = endDate;
				}
			}
		}
	}

	public object KalenderwocheAuswahl {
		// Returns null while the plan is inactive; the setter ignores anything that is not a
		// DateOnly.
		get => _stundenplan.IsActive ? _sessionContext.Kalenderwoche : null;
		set {
			if (value is DateOnly start) {
				if (_stundenplan.IsActive) {
					_sessionContext.Kalenderwoche = start;
				}
			}
		}
	}

	/// <summary>
	/// MinValue and MaxValue leave the pickers unbounded while no plan is active.
	/// </summary>
	public DateTimeOffset SchuljahrBeginn => _stundenplan.IsActive ? ToDateTimeOffset(_sessionContext.Schuljahr.Start) : DateTimeOffset.MinValue;
	public DateTimeOffset SchuljahrEnde => _stundenplan.IsActive ? ToDateTimeOffset(_sessionContext.Schuljahr.End) : DateTimeOffset.MaxValue;

	private static DateTimeOffset ToDateTimeOffset(DateOnly date)
		=> new DateTimeOffset(date.ToDateTime(TimeOnly.MinValue));

	private void OnZeitraumChanged() {
		OnPropertyChanged(nameof(VonDatum));
		OnPropertyChanged(nameof(BisDatum));
		OnPropertyChanged(nameof(KalenderwocheAuswahl));
		OnPropertyChanged(nameof(SchuljahrBeginn));
		OnPropertyChanged(nameof(SchuljahrEnde));
	}

	[RelayCommand]
	private void Bericht(object parameter) {
		ShowReport(false);
	}

	[RelayCommand]
	private void Probleme() {
		ShowReport(true);
	}

	/// <summary>
	/// Does nothing without a result. Otherwise it either hands the embedded report to an event
	/// subscriber or opens a separate window with its own instance.
	/// </summary>
	private void ShowReport(bool nurProbleme) {
		var result = UntStatResult;
		if (result == null) {
			return;
		}

		var handler = BerichtRequested;
		if (handler != null) {
			// Reading UntStatBericht creates and initializes the report on first use, before the
			// subscriber shows it.
			UntStatBericht.NurProbleme = nurProbleme;
			handler(this, EventArgs.Empty);
		} else {
			// The window's view model gets the report and notices directly instead of sharing the
			// lazily created instance.
			_windowService.ShowWindow<UntStatBerichtViewModel>(vm => {
				vm.NurProbleme = nurProbleme;
				vm.InitializeData(result.Report, result.Notices);
			});
		}
	}

	[RelayCommand(CanExecute = nameof(IsData))]
	private async Task ExportPdfAsync() {
		var result = UntStatResult;
		if (result == null) {
			_logger.LogMethod(LogLevel.Error, null, "'UntStatResult' is <NULL>!");
			return;
		}

		var stufe = UntStatStufe;
		var zeitraum = _sessionContext.Zeitraum;
		// The name becomes part of the suggested file name, UntStat_Detail_, then the level, then
		// the start and end dates as yyyy-MM-dd.
		var stufeName = stufe switch {
			SchulStufe.Primarstufe => "Primarstufe",
			SchulStufe.Sekundarstufe1 => "SekI",
			SchulStufe.Sekundarstufe2 => "SekII",
			_ => stufe.ToString()
		};

		var option = new PickFileOptions(
			$"UntStat_Detail_{stufeName}_{zeitraum.Start:yyyy-MM-dd}_{zeitraum.End:yyyy-MM-dd}.pdf",
			"UntStat-Detailerhebung als PDF speichern unter...",
			"PDF-Datei (*.pdf)|*.pdf|Alle Dateien (*.*)|*.*",
			".pdf");

		// A null file name means the dialog was cancelled, and nothing is written.
		var fileName = await _fileDialogService.PickSaveFileAsync(option).ConfigureAwait(true);
		if (fileName == null) {
			return;
		}

		try {
			// Read on the calling thread before the background run, so the export does not read
			// settings from a worker thread.
			var stundenraster = Stundenraster;

			await Task.Run(() => _pdfService.ExportDetail(fileName, _stundenplan, result, stufe, zeitraum, stundenraster)).ConfigureAwait(true);

			// UseShellExecute opens the finished PDF with the program the system associates with
			// it.
			Process.Start(new ProcessStartInfo(fileName) { UseShellExecute = true });
		} catch (Exception ex) when (ex is IOException or UnauthorizedAccessException or iTextSharp.text.DocumentException) {
			_logger.LogMethod(LogLevel.Error, new { fileName }, (object)ex.Message);
			await _messageBoxService.WarningAsync("Die PDF-Datei konnte nicht erstellt werden:\n" + ex.Message, "UntStat").ConfigureAwait(true);
		}
	}
}
