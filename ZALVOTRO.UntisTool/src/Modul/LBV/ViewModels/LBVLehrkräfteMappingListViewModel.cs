/*
 * Builds the teacher mapping grid's rows. Mappings come from MappingService, get filtered and
 * sorted, and each one becomes a row view model that holds the single LehrkraftService passed to
 * the constructor.
 */
using CommunityToolkit.Mvvm.Input;
using Microsoft.Extensions.Logging;
using ZALVOTRO.UntisTool.Models;
using ZALVOTRO.UntisTool.Modul.LBV.Services;
using ZALVOTRO.UntisTool.Services;
using ZALVOTRO.UntisTool.ViewModels;
using System.Collections;
using System.Linq;

namespace ZALVOTRO.UntisTool.Modul.LBV.ViewModels
{
  public class LBVLehrkräfteMappingListViewModel : CustomDataGridViewModel
  {
    private MappingService mappingService;
    /// <summary>
    /// Set once in the constructor and given to every row built in GetItemSource, so all rows share
    /// one instance.
    /// </summary>
    LehrkraftService lehrkraftService;

    public LBVLehrkräfteMappingListViewModel(MappingService mappingService, LehrkraftService lehrkraftService, ILogger<LBVLehrkräfteMappingListViewModel> logger) : base(logger) { this.mappingService = mappingService; this.lehrkraftService = lehrkraftService; }
    /// <summary>
    /// Unlinked mappings are left out, and each row gets the shared LehrkraftService because its
    /// Validate calls it.
    /// </summary>
    protected override IEnumerable GetItemSource() => new System.Collections.ObjectModel.ObservableCollection<LBVLehrerMappingViewModel>(mappingService.GetLehrerMappings().Where(m => m.UntisElement is not null).OrderBy(m => m.Name).Select(m => new LBVLehrerMappingViewModel(m, lehrkraftService)));
  }
}
