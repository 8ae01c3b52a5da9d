/*
 * Supplies the rows for a data grid of exam mappings. Mappings without an UntisElement are
 * dropped, and the rest are ordered by Datum, then Von, then Bis, so exams on the same day appear
 * in time order. Each is wrapped in an LBVKlausurMappingViewModel, and each GetItemSource call
 * builds a new ObservableCollection.
 */
using CommunityToolkit.Mvvm.Input;
using Microsoft.Extensions.Logging;
using ZALVOTRO.UntisTool.Models;
using ZALVOTRO.UntisTool.Services;
using ZALVOTRO.UntisTool.ViewModels;
using System.Collections;
using System.Linq;

namespace ZALVOTRO.UntisTool.Modul.LBV.ViewModels
{
  public class LBVKlausurenMappingListViewModel : CustomDataGridViewModel
  {
    private MappingService mappingService;

    public LBVKlausurenMappingListViewModel(MappingService mappingService, ILogger<LBVKlausurenMappingListViewModel> logger) : base(logger) => this.mappingService = mappingService;

    protected override IEnumerable GetItemSource() =>
        new System.Collections.ObjectModel.ObservableCollection<LBVKlausurMappingViewModel>(mappingService.GetKlausurenMappings().Where(m => m.UntisElement is not null).OrderBy(m => m.Datum).ThenBy(m => m.Von).ThenBy(m => m.Bis).Select(m => new LBVKlausurMappingViewModel(m)));
  }
}
