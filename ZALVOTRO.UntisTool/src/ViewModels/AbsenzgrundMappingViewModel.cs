/*
 * Wraps an AbsenzgrundMapping as a grid row. Name and Langname are read-only columns taken from
 * the model, and UntStatName is the one editable value, tagged with the lookup key
 * UntStatAbsenzGrund.
 */
using System.ComponentModel.DataAnnotations;
using ZALVOTRO.ComponentModel.DataAnnotations;
using ZALVOTRO.UntisTool.Models;

namespace ZALVOTRO.UntisTool.ViewModels;

public class AbsenzgrundMappingViewModel : CustomMappingViewModel<AbsenzgrundMapping>
{
    public AbsenzgrundMappingViewModel(AbsenzgrundMapping model) : base(model)
    {
    }

    [RowColumn]
    [Display(Name = "Name (Untis)", ShortName = "Name\n(Untis)")]
    public string Name
    {
        get => Model.Name;
    }

    [RowColumn]
    [Display(Name = "Langname (Untis)", ShortName = "Langname\n(Untis)")]
    public string Langname
    {
        get => Model.Langname;
    }

    [Display(Name = "Absenzgrund (UntStat)", ShortName = "Absenzgrund\n(UntStat)")]
    [LookupKey("UntStatAbsenzGrund")]
    public string UntStatName
    {
        get => Model.UntStatName;
        // Writes go straight to the model. The UI learns of the change because the base class
        // re-raises the model's PropertyChanged under the same name.
        set => Model.UntStatName = value;
    }

}
