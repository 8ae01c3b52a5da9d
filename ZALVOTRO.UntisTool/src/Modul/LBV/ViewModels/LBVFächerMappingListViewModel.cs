/*
 * Supplies the rows for a data grid of subject mappings. GetItemSource drops mappings without an
 * UntisElement, sorts the rest by Name and wraps each in an LBVFachMappingViewModel. Each call
 * returns a new ObservableCollection.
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
  public class LBVFächerMappingListViewModel : CustomDataGridViewModel
  {
    private MappingService mappingService;

    public LBVFächerMappingListViewModel(MappingService mappingService, ILogger<LBVFächerMappingListViewModel> logger) : base(logger) => this.mappingService = mappingService;

    protected override IEnumerable GetItemSource() => new System.Collections.ObjectModel.ObservableCollection<LBVFachMappingViewModel>(mappingService.GetFächerMappings().Where(m => m.UntisElement is not null).OrderBy(m => m.Name).Select(m => new LBVFachMappingViewModel(m)));
  }
}
