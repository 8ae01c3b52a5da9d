using ZALVOTRO.ComponentModel.MVVM;
using ZALVOTRO.School.Untis.Abstraction;

namespace ZALVOTRO.UntisTool.Modul.Untis.ViewModels;

/// <summary>
/// Basisklasse für ViewModels von ZALVOTRO.School.Untis.Abstraction.CustomPlanElement
/// </summary>
public abstract class CustomUntisElementViewModel<TModel>(TModel model)
    : ViewModel<TModel>(model)
    where TModel : CustomPlanElement
{
}
