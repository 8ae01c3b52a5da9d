/*
 * Supplies the teacher rows for the grid. It keeps only mappings with an Untis element, orders
 * them by the short name in Name and wraps each one in an UntStatLehrerMappingViewModel.
 */
using Microsoft.Extensions.Logging;
using ZALVOTRO.UntisTool.Models;
using ZALVOTRO.UntisTool.Services;
using ZALVOTRO.UntisTool.ViewModels;
using System.Collections;
using System.Collections.ObjectModel;
using System.Linq;

namespace ZALVOTRO.UntisTool.Modul.UntStat.ViewModels;

public class UntStatLehrkräfteMappingListViewModel(
	MappingService mappingService,
	ILogger<UntStatLehrkräfteMappingListViewModel> logger) : CustomDataGridViewModel(logger)
{
	private MappingService mappingService = mappingService;

	protected override IEnumerable GetItemSource()
	{
		// OrderBy keeps the source order for equal names, and the whole sequence is read once when
		// the collection is built.
		var teachers = mappingService.GetLehrerMappings()
			.Where(m => m.UntisElement != null)
			.OrderBy(m => m.Name)
			.Select(m => new UntStatLehrerMappingViewModel(m));

		return new ObservableCollection<UntStatLehrerMappingViewModel>(teachers);
	}
}
