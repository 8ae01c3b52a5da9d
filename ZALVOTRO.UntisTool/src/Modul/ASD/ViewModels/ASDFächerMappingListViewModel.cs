/*
 * Supplies the rows for the ASD subject-mapping grid by overriding GetItemSource of
 * CustomDataGridViewModel. The subject mappings are read from the injected MappingService and
 * turned into ASDFachMappingViewModel rows.
 */
using System.Collections;
using System.Collections.ObjectModel;

using Microsoft.Extensions.Logging;

using ZALVOTRO.UntisTool.Models;
using ZALVOTRO.UntisTool.Services;
using ZALVOTRO.UntisTool.ViewModels;

namespace ZALVOTRO.UntisTool.Modul.ASD.ViewModels;

/// <summary>
/// ViewModel zur Anzeige aller Fach-Mappings der ASD-Seite.
/// </summary>
public class ASDFächerMappingListViewModel(MappingService mappingService, ILogger<ASDFächerMappingListViewModel> logger) : CustomDataGridViewModel(logger) {
    private readonly MappingService mappingService = mappingService;

    /// <inheritdoc/>
    protected override IEnumerable GetItemSource() {
        // Only mappings that still have an UntisElement are kept. They are ordered by Name and
        // wrapped, and each call returns a new ObservableCollection.
        return new ObservableCollection<ASDFachMappingViewModel>(
                mappingService.GetFächerMappings()
                              .Where(m => m.UntisElement is not null)
                              .OrderBy(m => m.Name)
                              .Select(m => new ASDFachMappingViewModel(m)));
    }
}
