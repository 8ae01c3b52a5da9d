/*
 * Turns Fach mappings from MappingService into FachMappingViewModel grid rows. The shared base
 * class handles loading and disposal.
 */
namespace ZALVOTRO.UntisTool.ViewModels;

using System.Collections;
using System.Collections.ObjectModel;
using System.Linq;

using Microsoft.Extensions.Logging;

using ZALVOTRO.UntisTool.Services;
public class FächerMappingListViewModel(MappingService mappingService, ILogger<FächerMappingListViewModel> logger) : CustomDataGridViewModel(logger)
{
    private readonly MappingService _mappingService = mappingService;

    /// <summary>
    /// Mappings that lack an UntisElement are dropped. The rest are sorted by Name and wrapped in
    /// new row view models on each call.
    /// </summary>
    protected override IEnumerable GetItemSource() => new ObservableCollection<FachMappingViewModel>(_mappingService.GetFächerMappings().Where(m => m.UntisElement is not null).OrderBy(m => m.Name).Select(m => new FachMappingViewModel(m)));
}
