/*
 * A plan window for an untyped list with a selection; on a period change it reloads items from
 * ItemsFactory and tries to keep the selected entry.
 */
using System.Collections;

using CommunityToolkit.Mvvm.ComponentModel;

using ZALVOTRO.Linq;

namespace ZALVOTRO.UntisTool.Modul.Untis.ViewModels;


public sealed partial class UntisDataViewModel : UntisPlanWindowViewModel
{
	[ObservableProperty]
	public required partial string Title { get; set; }

	[ObservableProperty]
	public required partial IEnumerable ItemsSource { get; set; }

	[ObservableProperty]
	public partial object? SelectedItem { get; set; }

	public Func<IEnumerable>? ItemsFactory { get; set; }

	protected override void OnPeriodeChanged()
	{
		if (ItemsFactory == null)
		{
			return;
		}
		// Read before ItemsSource is reassigned, because that assignment resets SelectedItem to
		// the first item.
		var prebiousSelectedValue = SelectedItem?.ToString();
		ItemsSource = ItemsFactory();
		var itemsSource = ItemsSource.Cast<object>();
		// Matched by ToString text since reloaded items may be other objects; with no match the
		// first item is chosen, or null on an empty list.
		SelectedItem = itemsSource.FirstOrDefault(item => item.ToString() == prebiousSelectedValue) ?? itemsSource.FirstOrDefault();
	}

	partial void OnItemsSourceChanged(IEnumerable? value)
	{
		SelectedItem = value?.Cast<object>().FirstOrDefault();
	}
}
