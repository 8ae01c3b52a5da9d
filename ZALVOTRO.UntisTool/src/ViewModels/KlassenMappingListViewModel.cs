/*
 * Produces the data grid rows for Klasse mappings. Each mapping from MappingService is wrapped in
 * a KlasseMappingViewModel, and the base class handles loading, refreshing and disposal.
 */
namespace ZALVOTRO.UntisTool.ViewModels;

using System.Collections;
using System.Collections.ObjectModel;
using System.Linq;

using Microsoft.Extensions.Logging;

using ZALVOTRO.Collections.Generic;
using ZALVOTRO.UI.Contracts.Navigation;
using ZALVOTRO.UntisTool.Services;
public class KlassenMappingListViewModel(MappingService mappingService, ILogger<KlassenMappingListViewModel> logger) : CustomDataGridViewModel(logger)
{
    private readonly MappingService _mappingService = mappingService;

    /// <summary>
    /// Unlike the other lists, Name is ordered with AlphaNumComparer.CurrentCultureIgnoreCase
    /// rather than the default string order. Mappings with a null UntisElement are excluded.
    /// </summary>
    protected override IEnumerable GetItemSource() => new ObservableCollection<KlasseMappingViewModel>(_mappingService.GetKlassenMappings().Where(m => m.UntisElement is not null).OrderBy(m => m.Name, AlphaNumComparer.CurrentCultureIgnoreCase).Select(m => new KlasseMappingViewModel(m)));
}
