using System.Collections;
using System.Collections.ObjectModel;

using Microsoft.Extensions.Logging;

using ZALVOTRO.UntisTool.Models;
using ZALVOTRO.UntisTool.Modul.ASD.Models;
using ZALVOTRO.UntisTool.Modul.ASD.Services;
using ZALVOTRO.UntisTool.ViewModels;

namespace ZALVOTRO.UntisTool.Modul.ASD.ViewModels;

/// <summary>
/// ViewModel zur Anzeige der Unterrichtsverteilung (UVD), wie sie zum Datum der ASD-Sitzung exportiert wird.
/// </summary>
public class ASDUVDListViewModel(ASDService asdService, ASDSessionContext sessionContext, ILogger<ASDUVDListViewModel> logger) : CustomDataGridViewModel(logger) {
    private readonly ASDService asdService = asdService;
    private readonly ASDSessionContext sessionContext = sessionContext;

    /// <summary>
    /// Fehler und Warnungen beim Erstellen der angezeigten Liste.
    /// </summary>
    public ResultCollection Results { get; } = new();

    /// <inheritdoc/>
    protected override IEnumerable GetItemSource() {
        // Erst die aktive Sitzung trägt den Stichtag der Periode.
        sessionContext.IsActive = true;
        return new ObservableCollection<UVDItem>(asdService.GetUnterrichtsItems(sessionContext.Date, Results));
    }
}
