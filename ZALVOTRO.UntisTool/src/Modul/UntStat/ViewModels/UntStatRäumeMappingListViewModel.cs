/*
 * Builds the grid rows for room mappings. Mappings without an Untis element are left out, and the
 * rest are sorted by Name and wrapped in RaumMappingViewModel.
 */
using System.Collections;
using System.Collections.ObjectModel;
using System.Linq;
using Microsoft.Extensions.Logging;
using ZALVOTRO.UntisTool.Models;
using ZALVOTRO.UntisTool.Services;
using ZALVOTRO.UntisTool.ViewModels;

namespace ZALVOTRO.UntisTool.Modul.UntStat.ViewModels;

public class UntStatRäumeMappingListViewModel(
	MappingService mappingService,
	ILogger<UntStatRäumeMappingListViewModel> logger) : CustomDataGridViewModel(logger)
{
	private MappingService mappingService = mappingService;

	protected override IEnumerable GetItemSource()
	{
		// The deferred query runs once, when the ObservableCollection copies it, so the rows are a
		// fixed snapshot.
		var rooms = mappingService.GetRaumMappings()
			.Where(m => m.UntisElement != null)
			.OrderBy(m => m.Name)
			.Select(m => new RaumMappingViewModel(m));

		return new ObservableCollection<RaumMappingViewModel>(rooms);
	}
}
