/*
 * Fills the grid with class mappings from MappingService. Only mappings with a linked Untis
 * element are kept, sorted by Name and wrapped in UntStatKlasseMappingViewModel.
 */
using Microsoft.Extensions.Logging;
using ZALVOTRO.UntisTool.Models;
using ZALVOTRO.UntisTool.Services;
using ZALVOTRO.UntisTool.ViewModels;
using System.Collections;
using System.Linq;

namespace ZALVOTRO.UntisTool.Modul.UntStat.ViewModels;

public class UntStatKlassenMappingListViewModel(
	MappingService mappingService,
	ILogger<UntStatKlassenMappingListViewModel> logger) : CustomDataGridViewModel(logger)
{
	private MappingService mappingService = mappingService;

	protected override IEnumerable GetItemSource()
	{
		// The filtered and sorted sequence is read once into the new collection, so later changes
		// in the service are not picked up.
		var classes = mappingService.GetKlassenMappings()
			.Where(m => m.UntisElement != null)
			.OrderBy(m => m.Name)
			.Select(m => new UntStatKlasseMappingViewModel(m));

		return new System.Collections.ObjectModel.ObservableCollection<UntStatKlasseMappingViewModel>(classes);
	}
}
