using System.Collections;
using System.Collections.ObjectModel;

using Microsoft.Extensions.Logging;

using ZALVOTRO.School.Untis;
using ZALVOTRO.UntisTool.Models;
using ZALVOTRO.UntisTool.Modul.ASD.Models;
using ZALVOTRO.UntisTool.Modul.ASD.Services;
using ZALVOTRO.UntisTool.ViewModels;

namespace ZALVOTRO.UntisTool.Modul.ASD.ViewModels;

/// <summary>
/// ViewModel zur Anzeige der Unterrichtsverteilung (UVD), wie sie zum Datum der ASD-Sitzung exportiert wird.
/// </summary>
public class ASDUVDListViewModel(Stundenplan stundenplan, ASDService asdService, ASDSessionContext sessionContext, ILogger<ASDUVDListViewModel> logger) : CustomDataGridViewModel(logger) {
    private readonly Stundenplan stundenplan = stundenplan;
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
        // Liegt der Stichtag in keiner Periode (Plan wird gerade gewechselt), bleibt die Liste leer.
        if (stundenplan.Perioden.FindOrDefault(sessionContext.Date) is null) {
            return new ObservableCollection<UVDItem>();
        }
        return new ObservableCollection<UVDItem>(asdService.GetUnterrichtsItems(sessionContext.Date, Results));
    }
}
