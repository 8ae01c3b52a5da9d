/*
 * Read-only row view of a room mapping. Each property passes one value through from the model, and
 * the Display attributes give column captions whose ShortName splits the header over two lines.
 */
using ZALVOTRO.ComponentModel.DataAnnotations;
using ZALVOTRO.Core;
using ZALVOTRO.School.Untis;
using System.ComponentModel.DataAnnotations;

namespace ZALVOTRO.UntisTool.ViewModels;

public class RaumMappingViewModel : CustomMappingViewModel<Models.RaumMapping>
{
    public RaumMappingViewModel(Models.RaumMapping model)
        : base(model)
    {
    }

    [RowColumn]
    [Display(Name = "Name (Untis)", ShortName = "Name\n(Untis)", Description = "Kurzname (Untis)")]
    public AlphaNumString? Name
        => (AlphaNumString?)Model.Name;

    [RowColumn]
    [Display(Name = "Langname (Untis)", ShortName = "Langname\n(Untis)")]
    public string? Langname
        => Model.Langname;

    [Display(Name = "Statistik-Kennzeichen (Untis)", ShortName = "Statistik\n(Untis)", Description = "Statistik-Kennzeichen (Untis)")]
    public Statistikkennzeichen? Statistikzeichen 
        => Model.Statistikkennzeichen;

    [Badge("Distanzraum")]
    [Display(Name = "Distanzlernen (Untis)", ShortName = "Distanzlernen\n(Untis)", Description = "Räume mit 'X' im Statistikzeichen gelten als Räume für Distanzlernen.")]
    public bool? IsDistanzRaum
        => Model.IsDistanzRaum;
}
