/*
 * Builds the grid rows for subject mappings. It keeps only mappings that have an Untis element,
 * orders them by Name and wraps each one in an UntStatFachMappingViewModel.
 */
using Microsoft.Extensions.Logging;
using ZALVOTRO.UntisTool.Models;
using ZALVOTRO.UntisTool.Services;
using ZALVOTRO.UntisTool.ViewModels;
using System.Collections;
using System.Collections.ObjectModel;
using System.Linq;

namespace ZALVOTRO.UntisTool.Modul.UntStat.ViewModels;

public class UntStatFächerMappingListViewModel(
	MappingService mappingService,
	ILogger<UntStatFächerMappingListViewModel> logger) : CustomDataGridViewModel(logger)
{
	private MappingService mappingService = mappingService;

	protected override IEnumerable GetItemSource()
	{
		// Mappings with a null UntisElement are dropped, so an empty or fully unlinked source
		// gives an empty grid.
		var subjects = mappingService.GetFächerMappings()
			.Where(m => m.UntisElement != null)
			.OrderBy(m => m.Name)
			.Select(m => new UntStatFachMappingViewModel(m));

		return new ObservableCollection<UntStatFachMappingViewModel>(subjects);
	}
}
