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
/// ViewModel zur Anzeige der Sätze der Lehrer.txt, wie sie zum Datum der ASD-Sitzung exportiert werden.
/// </summary>
public class ASDLehrerTxtListViewModel(Stundenplan stundenplan, ASDService asdService, ASDSessionContext sessionContext, ILogger<ASDLehrerTxtListViewModel> logger) : CustomDataGridViewModel(logger) {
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
            return new ObservableCollection<LehrerItem>();
        }
        return new ObservableCollection<LehrerItem>(asdService.GetLehrerItems(sessionContext.Date, Results));
    }
}
