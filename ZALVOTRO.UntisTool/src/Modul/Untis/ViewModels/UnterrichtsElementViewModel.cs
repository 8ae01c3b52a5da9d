/*
 * Groups timetable rows under a name and builds their view models on the first read of
 * Unterrichtszeilen, then keeps that list. Rows are shaded alternately by distinct lesson number,
 * not by row position.
 */
using ZALVOTRO.ComponentModel.MVVM;
using ZALVOTRO.Core;
using ZALVOTRO.Linq;
using ZALVOTRO.School.Untis;
using ZALVOTRO.UntisTool.Modul.Untis.ViewModels;

namespace ZALVOTRO.UntisTool.Modul.Untis.ViewModels;



public sealed class UnterrichtsElementViewModel
{
	private readonly Lazy<ICollection<UnterrichtsZeileViewModel>> _unterrichtszeilen;

	public UnterrichtsElementViewModel(string name, IEnumerable<UnterrichtsZeile> zeilen)
	{
		_unterrichtszeilen = new Lazy<ICollection<UnterrichtsZeileViewModel>>(() => CreateZeilen(zeilen));
		Name = name;
	}

	private static List<UnterrichtsZeileViewModel> CreateZeilen(IEnumerable<UnterrichtsZeile> zeilen)
	{
		// Maps each lesson number to the order of its first appearance; numbers 7, 7, 3, 7 get
		// indices 0, 0, 1, 0, so only the row for lesson 3 is marked alternate.
		var reihenfolge = new Dictionary<int, int>();
		return zeilen
			.Select(zeile =>
			{
				var number = zeile.Unterricht.Number;
				if (!reihenfolge.TryGetValue(number, out var index))
				{
					index = reihenfolge.Count;
					reihenfolge.Add(number, index);
				}

				return new UnterrichtsZeileViewModel(zeile) { IsAlternate = index % 2 == 1 };
			})
			.ToList();
	}

	public override string ToString() => Name;

	public string Name { get; }

	public ICollection<UnterrichtsZeileViewModel> Unterrichtszeilen => _unterrichtszeilen.Value;
}
