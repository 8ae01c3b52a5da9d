/*
 * Supplies the grid rows for absence-reason mappings. It takes the mappings from MappingService,
 * keeps only those with a linked Untis element, sorts them by Name and wraps each one in an
 * AbsenzgrundMappingViewModel.
 */
using Microsoft.Extensions.Logging;
using ZALVOTRO.UntisTool.Models;
using ZALVOTRO.UntisTool.Services;
using ZALVOTRO.UntisTool.ViewModels;
using System.Collections;
using System.Collections.ObjectModel;
using System.Linq;

namespace ZALVOTRO.UntisTool.Modul.UntStat.ViewModels;

public class UntStatAbsenzgründeMappingListViewModel(
	MappingService mappingService,
	ILogger<UntStatAbsenzgründeMappingListViewModel> logger) : CustomDataGridViewModel(logger)
{
	private MappingService mappingService = mappingService;

	protected override IEnumerable GetItemSource()
	{
		// The query is deferred and runs once, when the collection below copies it, so the rows
		// are a snapshot.
		var reasons = mappingService.GetAbsenzgründeMappings()
			.Where(m => m.UntisElement != null)
			.OrderBy(m => m.Name)
			.Select(m => new AbsenzgrundMappingViewModel(m));

		return new ObservableCollection<AbsenzgrundMappingViewModel>(reasons);
	}
}
