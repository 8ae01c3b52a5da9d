/*
 * Builds the grid rows for Klausur mappings from MappingService. The rows are
 * KlausurMappingViewModel instances that the base class loads and disposes.
 */
namespace ZALVOTRO.UntisTool.ViewModels;

using System.Collections;
using System.Collections.ObjectModel;
using System.Linq;

using Microsoft.Extensions.Logging;

using ZALVOTRO.UI.Contracts.Navigation;
using ZALVOTRO.UntisTool.Services;
public class KlausurenMappingListViewModel(MappingService mappingService, ILogger<KlausurenMappingListViewModel> logger) : CustomDataGridViewModel(logger)
{
    private readonly MappingService _mappingService = mappingService;

    /// <summary>
    /// Rows are ordered by Datum first, with Von and then Bis as tie-breakers, rather than by name.
    /// Mappings without an UntisElement are skipped.
    /// </summary>
    protected override IEnumerable GetItemSource() => new ObservableCollection<KlausurMappingViewModel>(_mappingService.GetKlausurenMappings().Where(m => m.UntisElement is not null).OrderBy(m => m.Datum).ThenBy(m => m.Von).ThenBy(m => m.Bis).Select(m => new KlausurMappingViewModel(m)));
}
