using System.Collections;
using System.Collections.ObjectModel;

using Microsoft.Extensions.Logging;

using ZALVOTRO.UntisTool.Models;
using ZALVOTRO.UntisTool.Modul.ASD.Models;
using ZALVOTRO.UntisTool.Modul.ASD.Services;
using ZALVOTRO.UntisTool.ViewModels;

namespace ZALVOTRO.UntisTool.Modul.ASD.ViewModels;

/// <summary>
/// ViewModel zur Anzeige der Sätze der Lehrer.txt, wie sie zum Datum der ASD-Sitzung exportiert werden.
/// </summary>
public class ASDLehrerTxtListViewModel(ASDService asdService, ASDSessionContext sessionContext, ILogger<ASDLehrerTxtListViewModel> logger) : CustomDataGridViewModel(logger) {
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
        return new ObservableCollection<LehrerItem>(asdService.GetLehrerItems(sessionContext.Date, Results));
    }
}
