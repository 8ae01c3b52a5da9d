/*
 * Observable ASD export options: the UVD order value and whether the minute model is used.
 */
using CommunityToolkit.Mvvm.ComponentModel;

namespace ZALVOTRO.UntisTool.Modul.ASD.Models;

public partial class ASDSettings : ObservableObject
{
    [ObservableProperty]
    public partial int OrderOfUVD { get; set; }

    [ObservableProperty]
    public partial bool IsMinutenModell { get; set; }
}
