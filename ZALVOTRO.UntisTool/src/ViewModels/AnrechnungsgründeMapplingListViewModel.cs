/*
 * Supplies the data grid with Anrechnungsgrund mapping rows. GetItemSource turns each mapping from
 * MappingService into an AnrechnungsgrundMappingViewModel, and CustomDataGridViewModel loads and
 * disposes them.
 */
namespace ZALVOTRO.UntisTool.ViewModels;

using System.Collections;
using System.Collections.ObjectModel;
using System.Linq;

using Microsoft.Extensions.Logging;

using ZALVOTRO.UI.Contracts.Navigation;
using ZALVOTRO.UntisTool.Services;
public class AnrechnungsgründeMapplingListViewModel(MappingService mappingService, ILogger<AnrechnungsgründeMapplingListViewModel> logger) : CustomDataGridViewModel(logger)
{
    private readonly MappingService _mappingService = mappingService;

    /// <summary>
    /// Only mappings with a non-null UntisElement are kept, in Name order. A fresh collection is
    /// returned on every call.
    /// </summary>
    protected override IEnumerable GetItemSource() => new ObservableCollection<AnrechnungsgrundMappingViewModel>(_mappingService.GetAnrechnungsgründeMappings().Where(m => m.UntisElement is not null).OrderBy(m => m.Name).Select(m => new AnrechnungsgrundMappingViewModel(m)));
}
