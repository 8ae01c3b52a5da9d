/*
 * Passes an Anrechnungsgrund's names through from Model for display.
 */
using System.ComponentModel.DataAnnotations;
using ZALVOTRO.ComponentModel.MVVM;
using ZALVOTRO.School.Untis;

namespace ZALVOTRO.UntisTool.Modul.Untis.ViewModels;

public class AnrechnungsgrundViewModel(Anrechnungsgrund anrechnungsgrund) : ViewModel<Anrechnungsgrund>(anrechnungsgrund)
{
    [Display(Description = "Kurzname")]
    public string Name => Model.Name;

    public string Langname => Model.Langname;
    /// <summary>
    /// Shows only the description's Key, and null when the reason has no description.
    /// </summary>
    public string? Beschreibung => Model.Beschreibung?.Key;
}
