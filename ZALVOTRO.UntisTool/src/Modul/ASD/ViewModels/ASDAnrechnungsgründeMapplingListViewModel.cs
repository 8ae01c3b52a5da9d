/*
 * Supplies the rows for the ASD grid of Anrechnungsgrund mappings by overriding GetItemSource of
 * CustomDataGridViewModel. The mappings come from the injected MappingService, and each one is
 * wrapped in an AnrechnungsgrundMappingViewModel.
 */
using System.Collections;
using System.Collections.ObjectModel;

using Microsoft.Extensions.Logging;

using ZALVOTRO.UntisTool.Models;
using ZALVOTRO.UntisTool.Services;
using ZALVOTRO.UntisTool.ViewModels;

namespace ZALVOTRO.UntisTool.Modul.ASD.ViewModels;

/// <summary>
/// ViewModel zur Anzeige aller Mappings der Anrechnungsgründe.
/// </summary>
public class ASDAnrechnungsgründeMapplingListViewModel(MappingService mappingService, ILogger<ASDAnrechnungsgründeMapplingListViewModel> logger) : CustomDataGridViewModel(logger) {
    private readonly MappingService mappingService = mappingService;

    /// <inheritdoc/>
    protected override IEnumerable GetItemSource() {
        // Mappings whose UntisElement is null are dropped. The rest are sorted by Name and
        // wrapped, and every call builds a new ObservableCollection.
        return new ObservableCollection<AnrechnungsgrundMappingViewModel>(
                mappingService.GetAnrechnungsgründeMappings()
                              .Where(m => m.UntisElement is not null)
                              .OrderBy(m => m.Name)
                              .Select(m => new AnrechnungsgrundMappingViewModel(m)));
    }
}
