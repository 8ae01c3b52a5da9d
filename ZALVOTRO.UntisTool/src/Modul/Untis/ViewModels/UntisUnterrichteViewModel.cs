/*
 * Shows a list of elements with a selected element and row; when the period changes it rebuilds
 * the list from ItemsFactory and tries to keep the previous selection.
 */
using CommunityToolkit.Mvvm.ComponentModel;

using System;
using System.Collections.Generic;
using System.Linq;

namespace ZALVOTRO.UntisTool.Modul.Untis.ViewModels;

public sealed partial class UntisUnterrichteViewModel : UntisPlanWindowViewModel
{
    [ObservableProperty]
    public required partial string Title { get; set; }

    [ObservableProperty]
	public required partial IEnumerable<UnterrichtsElementViewModel> ItemsSource { get; set; }
	
    [ObservableProperty]
	private bool isElementSelectionVisible = true;

	[ObservableProperty]
	public partial UnterrichtsElementViewModel? SelectedElement { get; set; }

	[ObservableProperty]
	public partial UnterrichtsZeileViewModel? SelectedZeile { get; set; }

	public Func<IEnumerable<UnterrichtsElementViewModel>>? ItemsFactory { get; set; }

	protected override void OnPeriodeChanged()
	{
		if (ItemsFactory == null)
		{
			return;
		}

		// Captured before ItemsSource is reassigned, because that assignment runs
		// OnItemsSourceChanged and resets both selections to the first entries.
		var elementName = SelectedElement?.Name;
		var nummer = SelectedZeile?.Nummer;

		ItemsSource = ItemsFactory();

		// Reselect by the old name, otherwise the first element. An empty result leaves both
		// selections null.
		SelectedElement = ItemsSource.FirstOrDefault(element => element.Name == elementName)
			?? ItemsSource.FirstOrDefault();
		SelectedZeile = SelectedElement?.Unterrichtszeilen.FirstOrDefault(zeile => zeile.Nummer == nummer)
			?? SelectedElement?.Unterrichtszeilen.FirstOrDefault();
	}

	/// <summary>
	/// Setting SelectedElement here also resets the row, through OnSelectedElementChanged.
	/// </summary>
	partial void OnItemsSourceChanged(IEnumerable<UnterrichtsElementViewModel> value)
	{
		SelectedElement = value?.FirstOrDefault();
	}

	partial void OnSelectedElementChanged(UnterrichtsElementViewModel? value)
	{
		SelectedZeile = value?.Unterrichtszeilen.FirstOrDefault();
	}
}
