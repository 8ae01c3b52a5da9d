/*
 * Turns Raum mappings from MappingService into RaumMappingViewModel rows for the data grid.
 * Loading and disposal are handled by the base class.
 */
namespace ZALVOTRO.UntisTool.ViewModels;

using System.Collections;
using System.Collections.ObjectModel;
using System.Linq;

using Microsoft.Extensions.Logging;

using ZALVOTRO.UI.Contracts.Navigation;
using ZALVOTRO.UntisTool.Services;
public class RäumeMappingListViewModel(MappingService mappingService, ILogger<RäumeMappingListViewModel> logger) : CustomDataGridViewModel(logger)
{
    private readonly MappingService _mappingService = mappingService;

    /// <summary>
    /// Entries without an UntisElement are filtered out and the rest are sorted by Name. A new
    /// collection of row view models is built on every call.
    /// </summary>
    protected override IEnumerable GetItemSource() => new ObservableCollection<RaumMappingViewModel>(_mappingService.GetRaumMappings().Where(m => m.UntisElement is not null).OrderBy(m => m.Name).Select(m => new RaumMappingViewModel(m)));
}
