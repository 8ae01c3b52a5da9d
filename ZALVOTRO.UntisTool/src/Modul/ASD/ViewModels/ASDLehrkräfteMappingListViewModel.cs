using System.Collections;
using System.Collections.ObjectModel;

using Microsoft.Extensions.Logging;

using ZALVOTRO.UntisTool.Services;
using ZALVOTRO.UntisTool.ViewModels;

namespace ZALVOTRO.UntisTool.Modul.ASD.ViewModels;

/// <summary>
/// ViewModel zur Anzeige aller Lehrer-Mappings der ASD-Seite.
/// </summary>
public class ASDLehrkräfteMappingListViewModel(MappingService mappingService, ILogger<ASDLehrkräfteMappingListViewModel> logger) : CustomDataGridViewModel(logger) {
    private readonly MappingService mappingService = mappingService;

    /// <inheritdoc/>
    protected override IEnumerable GetItemSource() {
        // Nur Lehrkräfte mit Untis-Element, nach Namen sortiert; jeder Aufruf erzeugt neue Zeilen.
        return new ObservableCollection<ASDLehrerMappingViewModel>(
                mappingService.GetLehrerMappings()
                              .Where(m => m.UntisElement is not null)
                              .OrderBy(m => m.Name)
                              .Select(m => new ASDLehrerMappingViewModel(m)));
    }
}
