/*
 * Produces Lehrer mapping rows for the data grid. Every row view model receives the shared
 * LehrkraftService together with its mapping, and the base class handles navigation and disposal.
 */
namespace ZALVOTRO.UntisTool.ViewModels;

using System.Collections;
using System.Collections.ObjectModel;
using System.Linq;

using Microsoft.Extensions.Logging;

using ZALVOTRO.UI.Contracts.Navigation;
using ZALVOTRO.UntisTool.Modul.LBV.Services;
using ZALVOTRO.UntisTool.Services;
public class LehrkräfteMappingListViewModel(MappingService mappingService, LehrkraftService lehrkraftService, ILogger<LehrkräfteMappingListViewModel> logger) : CustomDataGridViewModel(logger)
{
    private readonly MappingService _mappingService = mappingService;
    private readonly LehrkraftService _lehrkraftService = lehrkraftService;

    /// <summary>
    /// The single injected LehrkraftService instance is handed to every LehrerMappingViewModel.
    /// Mappings with a null UntisElement are left out, and the rest are sorted by Name.
    /// </summary>
    protected override IEnumerable GetItemSource() => new ObservableCollection<LehrerMappingViewModel>(_mappingService.GetLehrerMappings().Where(m => m.UntisElement is not null).OrderBy(m => m.Name).Select(m => new LehrerMappingViewModel(m, _lehrkraftService)));
}
