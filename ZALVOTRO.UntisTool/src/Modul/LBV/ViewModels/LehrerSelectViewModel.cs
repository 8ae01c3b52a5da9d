/*
 * Backs a teacher picker in which each teacher becomes a selectable row, and the selection count
 * is re-announced whenever a row's flag changes. Choosing a start month rebuilds the list of
 * allowed month counts, from one up to at most six and bounded by the school-year end, and clamps
 * the current count to it. Changing the start month, the month count or the selection mode
 * reapplies the mode to every row over that month range, overwriting manual ticks.
 */
using CommunityToolkit.Mvvm.ComponentModel;
using CommunityToolkit.Mvvm.Input;
using ZALVOTRO.Contracts;
using ZALVOTRO.Core;
using ZALVOTRO.UntisTool.Modul.LBV.Models;
using System.Collections.ObjectModel;
using System.ComponentModel;

namespace ZALVOTRO.UntisTool.Modul.LBV.ViewModels
{
	public partial class LehrerSelectViewModel(IEnumerable<LBVLehrer> lehrer, Range<DateOnly> schuljahr) : ObservableObject
	{
		private readonly IEnumerable<LBVLehrer> _lehrer = lehrer;
		private readonly Range<DateOnly> _schuljahr = schuljahr;
		private ObservableCollection<LehrerItemViewModel>? lehrerSource;

		public ObservableCollection<LehrerItemViewModel> LehrerSource =>
			lehrerSource ??= CreateLehrerSource();

		/// <summary>
		/// Every row is subscribed here, which lets the count and text below follow individual
		/// ticks.
		/// </summary>
		private ObservableCollection<LehrerItemViewModel> CreateLehrerSource()
		{
			var collection = new ObservableCollection<LehrerItemViewModel>(
				_lehrer.Select(l => new LehrerItemViewModel(l)));
			foreach (var item in collection)
				item.PropertyChanged += Item_PropertyChanged;
			return collection;
		}

		private void Item_PropertyChanged(object? sender, PropertyChangedEventArgs e)
		{
			// Only selection changes alter the count, so both the number and the text built from
			// it are re-raised.
			if (e.PropertyName == nameof(LehrerItemViewModel.IsSelected))
			{
				OnPropertyChanged(nameof(AnzahlAusgewaehlt));
				OnPropertyChanged(nameof(AuswahlText));
			}
		}

		public int AnzahlAusgewaehlt =>
			LehrerSource.Count(item => item.IsSelected);

		public string AuswahlText =>
			$"{AnzahlAusgewaehlt} von {LehrerSource.Count} ausgewählt";

		[RelayCommand]
		private void Select(string? parameter)
		{
			// A null or unparseable parameter leaves the mode unchanged; a matching name
			// (case-insensitive) goes through the generated setter, which reapplies the selection
			// if the mode differs.
			if (Enum.TryParse<LehrerSelectMode>(parameter, ignoreCase: true, out var selectMode))
				SelectMode = selectMode;
		}

		public IEnumerable<LBVLehrer> GetSelectedModels() =>
			LehrerSource.Where(item => item.IsSelected).Select(item => item.Lehrkraft);

		[ObservableProperty]
		public required partial int AnzahlMonate { get; set; }
		[ObservableProperty]
		public partial ObservableCollection<int>? AnzahlMonateSource { get; private set; }
		[ObservableProperty]
		public required partial MonthYear StartMonat { get; set; }

		public IEnumerable<MonthYear> StartMonatSource =>
			new Range<MonthYear>((MonthYear)_schuljahr.Start, (MonthYear)_schuljahr.End).Months();

		[ObservableProperty]
		private LehrerSelectMode selectMode = LehrerSelectMode.Abrechnungsfähig;

		private void UpdateSelection()
		{
			// Nothing is reselected until both a start month and a positive count exist.
			if (StartMonat.IsEmpty || AnzahlMonate < 1)
				return;

			// The range is inclusive, so a count of 1 covers StartMonat alone.
			var range = new Range<MonthYear>(StartMonat, StartMonat + (AnzahlMonate - 1));

			foreach (var item in LehrerSource)
				item.IsSelected = SelectMode switch
				{
					LehrerSelectMode.None => false,
					LehrerSelectMode.All => true,
					LehrerSelectMode.Abrechnungsfähig => item.Lehrkraft.IsAbrechnungsfähigIn(range),
					LehrerSelectMode.MitInhalt => item.Lehrkraft.HasMehrarbeitIn(range),
					_ => throw new NotImplementedException(),
				};
		}
		
		partial void OnAnzahlMonateChanged(int value) =>
			UpdateSelection();

		partial void OnStartMonatChanged(MonthYear value)
		{
			// The months from the start to the school-year end, plus one, capped at six.
			var maxMonate = Math.Min(((DateOnly)StartMonat).MonthBetween(_schuljahr.End) + 1, 6);
			AnzahlMonateSource = new ObservableCollection<int>(Enumerable.Range(1, maxMonate));
			// Zero means no count has been chosen yet, so it defaults to the maximum; otherwise an
			// earlier choice is cut down to fit.
			AnzahlMonate = AnzahlMonate == 0 ? maxMonate : AnzahlMonate.Min(maxMonate);
			// Raised explicitly because an unchanged assignment notifies nothing, even though the
			// choices were just replaced.
			OnPropertyChanged(nameof(AnzahlMonate));
			// This is needed when the count stayed the same, since OnAnzahlMonateChanged then
			// never runs.
			UpdateSelection();
		}

		partial void OnSelectModeChanged(LehrerSelectMode value) =>
			UpdateSelection();
	}
}
