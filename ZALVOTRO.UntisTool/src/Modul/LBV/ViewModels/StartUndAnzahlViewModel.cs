/*
 * View model for choosing a start month inside a school year and a number of months. Each change
 * to StartMonat rebuilds the list of allowed month counts and fits AnzahlMonate into that list.
 */
using CommunityToolkit.Mvvm.ComponentModel;

using ZALVOTRO.Contracts;
using ZALVOTRO.Core;

using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;

namespace ZALVOTRO.UntisTool.Modul.LBV.ViewModels
{
    public partial class StartUndAnzahlViewModel : ObservableObject
    {
        private Range<DateOnly> _schuljahr;

        public StartUndAnzahlViewModel(Range<DateOnly> schuljahr)
        {
            _schuljahr = schuljahr;
        }

        [ObservableProperty]
        public required partial int AnzahlMonate { get; set; }

        public required string Text { get; init; }

        [ObservableProperty]
        public partial ObservableCollection<int> AnzahlMonateSource { get; private set; }

        [ObservableProperty]
        public required partial MonthYear StartMonat { get; set; }

        /// <summary>
        /// Builds a new sequence on every read, listing the months from the school year's start to
        /// its end.
        /// </summary>
        public IEnumerable<MonthYear> StartMonatSource =>
            new Range<MonthYear>((MonthYear)_schuljahr.Start, (MonthYear)_schuljahr.End).Months();

        partial void OnStartMonatChanged(MonthYear value)
        {
            // Adds one to MonthBetween and caps the result at 6: a value of 2 gives 3, and a value
            // of 9 gives 6.
            int maxAnzahl = IComparableExtensions.Min(((DateOnly)StartMonat).MonthBetween(_schuljahr.End) + 1, 6);
            AnzahlMonateSource = new ObservableCollection<int>(Enumerable.Range(1, maxAnzahl));
            // A count of 0 takes the maximum. Any other count is lowered to fit, so 5 with a
            // maximum of 3 becomes 3.
            AnzahlMonate = AnzahlMonate == 0 ? maxAnzahl : IComparableExtensions.Min(AnzahlMonate, maxAnzahl);
            // Raises the change even when the assignment left the value unchanged, after the
            // source list was replaced.
            OnPropertyChanged(nameof(AnzahlMonate));
        }
    }
}
