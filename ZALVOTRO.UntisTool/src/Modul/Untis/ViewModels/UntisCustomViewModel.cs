/*
 * A plan window listing titled items of T that, on a plan period change, rebuilds its items from
 * ItemsFactory when one is set and otherwise keeps them.
 */
using CommunityToolkit.Mvvm.ComponentModel;

namespace ZALVOTRO.UntisTool.Modul.Untis.ViewModels;


public sealed partial class UntisCustomViewModel<T> : UntisPlanWindowViewModel
{
	[ObservableProperty]
	public required partial string Title { get; set; }

	[ObservableProperty]
	public required partial IEnumerable<T> ItemsSource { get; set; }

	public Func<IEnumerable<T>>? ItemsFactory { get; set; }

	protected override void OnPeriodeChanged()
	{
		if (ItemsFactory != null)
		{
			ItemsSource = ItemsFactory();
		}
	}
}
