using System.Collections.Generic;
using System.ComponentModel;
using System.Globalization;
using System.Linq;
using System.Threading.Tasks;

using CommunityToolkit.Mvvm.ComponentModel;
using CommunityToolkit.Mvvm.Input;

using ZALVOTRO.Collections;
using ZALVOTRO.Extensions.Settings;
using ZALVOTRO.UI.Contracts.Services;
using ZALVOTRO.UntisTool.Modul.UntStat.Models;
using ZALVOTRO.UntisTool.Modul.UntStat.Services;

namespace ZALVOTRO.UntisTool.Modul.UntStat.ViewModels
{
	/// <summary>
	/// ViewModel for displaying a Vertretungsstatistik report with filtering options for problematic lessons.
	/// </summary>
	public sealed partial class UntStatBerichtViewModel : ObservableObject
	{
		private IFileDialogService fileDialogService;
		private IMessageBoxService messageBoxService;
		private readonly ISetting<UntStatSettings> _untStatSettings;

		/// <summary>
		/// Initializes a new instance of the <see cref="UntStatBerichtViewModel"/> class.
		/// </summary>
		/// <param name="untStatSettings">Settings holding the persisted report filter options.</param>
		/// <param name="fileDialogService">Service to open file dialogs for exporting the report.</param>
		/// <param name="messageBoxService">Service to show message boxes to the user.</param>
		public UntStatBerichtViewModel(
			ISetting<UntStatSettings> untStatSettings,
			IFileDialogService fileDialogService,
			IMessageBoxService messageBoxService)
		{
			this.fileDialogService = fileDialogService;
			this.messageBoxService = messageBoxService;
			_untStatSettings = untStatSettings;
			Notices = [];
		}

		/// <summary>
		/// Interpretation notices for the displayed report, replaced whenever the report is loaded.
		/// </summary>
		public IReadOnlyList<UntStatNotice> Notices { get; private set; }

		/// <summary>
		/// Filtered view of the report content presented in the list. Set by <see cref="InitializeData"/>,
		/// which also attaches the filter predicate so the list can be refreshed when the filter changes.
		/// </summary>
		[ObservableProperty]
		public partial FilteredCollectionView<UntStatItem>? ItemsView { get; private set; }

		/// <summary>
		/// Gets the number of report rows whose severity is an error or worse (non-conformities).
		/// Only available after <see cref="InitializeData"/> has been called with report content.
		/// </summary>
		[ObservableProperty]
		public partial int ProblemCount { get; private set; }

		/// <summary>
		/// Gets the number of report rows whose severity is a warning.
		/// Only available after <see cref="InitializeData"/> has been called with report content.
		/// </summary>
		[ObservableProperty]
		public partial int WarningCount { get; private set; }

		/// <summary>
		/// Initializes the ViewModel with report content and computes the problem/warning counts.
		/// </summary>
		/// <param name="untStatBericht">The generated report containing all report rows and their status.</param>
		/// <param name="notices">Interpretation notices for the report.
		/// Defaults to empty if not provided.</param>
		public void InitializeData(ICollection<UntStatItem> untStatBericht, IReadOnlyList<UntStatNotice>? notices = null)
		{
			// A null report is rejected before the old view is disposed, so a failed call leaves
			// the current view intact.
			ArgumentNullException.ThrowIfNull(untStatBericht);

			// The previous view is disposed before it is replaced, so only one view is ever bound
			// to a report.
			ItemsView?.Dispose();
			ItemsView = new FilteredCollectionView<UntStatItem>(untStatBericht, ReportViewFilter);
			// Grouping must run after the new view exists, since ApplyGrouping does nothing while
			// ItemsView is null.
			ApplyGrouping();
			// Counts come from the full report, not the filtered view, so they stay the same
			// whatever filter is active.
			ProblemCount = untStatBericht.Count(i => i.Severity >= ZALVOTRO.UntisTool.Models.ResultType.Error);
			WarningCount = untStatBericht.Count(i => i.Severity == ZALVOTRO.UntisTool.Models.ResultType.Warning);
			Notices = notices ?? [];
			// Notices has a private setter with no generated notification, so the change is raised
			// by hand.
			OnPropertyChanged(nameof(Notices));
			// Unsubscribing first means repeated InitializeData calls leave exactly one handler on
			// the shared settings object.
			_untStatSettings.Value.PropertyChanged -= UntStatSettings_PropertyChanged;
			_untStatSettings.Value.PropertyChanged += UntStatSettings_PropertyChanged;
		}

		/// <summary>
		/// Gets or sets a value indicating whether to show only problematic lessons (non-conformities).
		/// Changing this property re-applies the ordering of the displayed report.
		/// </summary>
		[ObservableProperty]
		public partial bool NurProbleme { get; set; }

		/// <summary>
		/// Gets or sets whether rows held as planned are hidden. The value is stored in the UntStat settings.
		/// </summary>
		public bool HideGehaltenWieGeplant
		{
			get => _untStatSettings.Value.Bericht_HideGehaltenWieGeplant;
			set
			{
				if (_untStatSettings.Value.Bericht_HideGehaltenWieGeplant != value)
				{
					_untStatSettings.Value.Bericht_HideGehaltenWieGeplant = value;
					OnPropertyChanged(nameof(HideGehaltenWieGeplant));
				}
			}
		}

		/// <summary>
		/// Exports the currently displayed report (respecting the current filter) to an Excel file.
		/// </summary>
		[RelayCommand]
		private async Task ExportExcelAsync()
		{
			// The rows are copied as the view presents them, so the export follows the current
			// filter and order.
			List<UntStatItem> rows = [.. (ItemsView?.ToList() ?? [])];
			if(rows.Count == 0)
			{
				await messageBoxService.InformationAsync("Keine Zeilen zum Exportieren vorhanden.");
				return;
			}

			// The oldest and newest dates across the exported rows become the range in the
			// suggested file name, e.g. rows from 2 to 6 give "… 2-… bis 6-….xlsx".
			DateOnly montag = rows.Min(i => i.Datum);
			DateOnly sonntag = rows.Max(i => i.Datum);

			var getFilePathOptions = new PickFileOptions(
				SuggestedFileName: string.Create(CultureInfo.InvariantCulture, $"UntStat-Bericht {montag:yyyy-MM-dd} bis {sonntag:yyyy-MM-dd}.xlsx"),
				Title: "UntStat-Bericht speichern unter...",
				Filter: "Excel-Datei (*.xlsx)|*.xlsx|Alle Dateien (*.*)|*.*",
				DefaultExt: ".xlsx"
			);
			var filePath = await fileDialogService.PickSaveFileAsync(getFilePathOptions);
			// A cancelled dialog returns null and ends the export without a message.
			if(filePath is null)
				return;

			try
			{
				await UntStatService.ExcelExport(filePath, rows);
				await messageBoxService.InformationAsync("Bericht wurde exportiert!");
			}
			catch(Exception ex)
			{
				// Any export failure is rethrown as a WarningException carrying the original as
				// its inner exception.
				throw new WarningException("Fehler beim Exportieren nach Excel!", ex);
			}
		}

		/// <summary>
		/// Return <c>true</c> to show the item, <c>false</c> to hide it.
		/// </summary>
		private bool ReportViewFilter(UntStatItem item)
		{
			// With "Nur Probleme" set, only HasProblems decides and the "held as planned" setting
			// is ignored.
			if(NurProbleme)
				return item.HasProblems;
			return !HideGehaltenWieGeplant || !item.IsGehaltenWieGeplant;
		}

		/// <summary>
		/// Applies the selected presentation: with "Nur Probleme" set, items are sorted by
		/// group key and position.
		/// </summary>
		private void ApplyGrouping()
		{
			if(ItemsView == null)
				return;
			// A null comparer leaves the view in the report's own order.
			ItemsView.SortComparer = NurProbleme ? s_groupKeyPositionComparer : null;
		}

		private void UntStatSettings_PropertyChanged(object? sender, System.ComponentModel.PropertyChangedEventArgs e)
		{
			// Only this setting feeds the filter, so other setting changes cause no refresh.
			if(e.PropertyName == nameof(Models.UntStatSettings.Bericht_HideGehaltenWieGeplant))
				ItemsView?.Refresh();
		}

		/// <summary>
		/// Re-applies the grouping/order whenever <see cref="NurProbleme"/> changes.
		/// </summary>
		partial void OnNurProblemeChanged(bool value) => ApplyGrouping();

		/// <summary>
		/// Rows are ordered by GroupKey using the current culture, then by Position within the same
		/// group.
		/// </summary>
		static readonly IComparer<UntStatItem> s_groupKeyPositionComparer =
			Comparer<UntStatItem>.Create(static (x, y) =>
			{
				int c = StringComparer.CurrentCulture.Compare(x.GroupKey, y.GroupKey);
				return c != 0 ? c : x.Position.CompareTo(y.Position);
			});
	}
}
