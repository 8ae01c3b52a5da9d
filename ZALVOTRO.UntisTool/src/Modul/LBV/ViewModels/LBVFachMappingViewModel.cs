/*
 * Wraps a subject mapping for a table: both Untis names are read-only, and the LBV ignore flag
 * writes straight to the model. The Display attributes give the full column header and a two-line
 * short header.
 */
using System.ComponentModel.DataAnnotations;

using ZALVOTRO.UntisTool.Models;
using ZALVOTRO.UntisTool.ViewModels;

namespace ZALVOTRO.UntisTool.Modul.LBV.ViewModels;

public sealed class LBVFachMappingViewModel : CustomMappingViewModel<FachMapping>
{
    public LBVFachMappingViewModel(FachMapping model)
        : base(model)
    {
    }

    [Display(Name = "Name (Untis)", ShortName = "Name\n(Untis)")]
    public string Name => Model.Name!;

    [Display(Name = "Langname (Untis)", ShortName = "Langname\n(Untis)")]
    public string Langname => Model.Langname!;

    [Display(Name = "Ignorieren (LBV)", ShortName = "Ignorieren\n(LBV)")]
    public bool IsIgnoredLBV
    {
        get => Model.IsIgnoredLBV;
        set => Model.IsIgnoredLBV = value;
    }
}
