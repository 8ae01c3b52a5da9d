/*
 * Builds the grid rows for Absenzgrund mappings by wrapping each mapping from MappingService in
 * its own view model. The base class decides when the list is rebuilt and when the rows are
 * disposed.
 */
namespace ZALVOTRO.UntisTool.ViewModels;

using System.Collections;
using System.Collections.ObjectModel;
using System.Linq;

using Microsoft.Extensions.Logging;

using ZALVOTRO.UI.Contracts.Navigation;
using ZALVOTRO.UntisTool.Services;
public class AbsenzgründeMappingListViewModel(MappingService mappingService, ILogger<AbsenzgründeMappingListViewModel> logger) : CustomDataGridViewModel(logger)
{
    private readonly MappingService _mappingService = mappingService;

    /// <summary>
    /// Mappings whose UntisElement is null are filtered out before sorting by Name. Each call
    /// creates a new collection and new row view models.
    /// </summary>
    protected override IEnumerable GetItemSource() => new ObservableCollection<AbsenzgrundMappingViewModel>(_mappingService.GetAbsenzgründeMappings().Where(m => m.UntisElement is not null).OrderBy(m => m.Name).Select(m => new AbsenzgrundMappingViewModel(m)));
}
