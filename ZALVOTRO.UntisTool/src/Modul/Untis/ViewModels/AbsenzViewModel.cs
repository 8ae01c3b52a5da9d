/*
 * View model for an Absenz that adds the model's Element to the shared absence columns of its base
 * class.
 */
using System.ComponentModel.DataAnnotations;
using ZALVOTRO.ComponentModel.MVVM;
using ZALVOTRO.School.Untis;
using ZALVOTRO.School.Untis.Contracts;
using ZALVOTRO.UntisTool.Modul.Untis.ViewModels;

namespace ZALVOTRO.UntisTool.Modul.Untis.ViewModels;

public class AbsenzViewModel(Absenz absenz) : CustomUntisAbsenzViewModel<Absenz>(absenz)
{
    public ISupportsAbsenzen Element => Model.Element;
}
