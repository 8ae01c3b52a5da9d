using System.Collections;
using System.Collections.ObjectModel;

using Microsoft.Extensions.Logging;

using ZALVOTRO.UntisTool.Services;
using ZALVOTRO.UntisTool.ViewModels;

namespace ZALVOTRO.UntisTool.Modul.ASD.ViewModels;

/// <summary>
/// ViewModel zur Anzeige aller Klassen-Mappings der ASD-Seite.
/// </summary>
public class ASDKlassenMappingListViewModel(MappingService mappingService, ILogger<ASDKlassenMappingListViewModel> logger) : CustomDataGridViewModel(logger) {
    private readonly MappingService mappingService = mappingService;

    /// <inheritdoc/>
    protected override IEnumerable GetItemSource() {
        // Nur Klassen mit Untis-Element, nach Namen sortiert; jeder Aufruf erzeugt neue Zeilen.
        return new ObservableCollection<ASDKlasseMappingViewModel>(
                mappingService.GetKlassenMappings()
                              .Where(m => m.UntisElement is not null)
                              .OrderBy(m => m.Name)
                              .Select(m => new ASDKlasseMappingViewModel(m)));
    }
}
