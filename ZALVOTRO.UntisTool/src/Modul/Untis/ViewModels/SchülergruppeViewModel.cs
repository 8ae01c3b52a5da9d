/*
 * Exposes a student group's name, long name and subject directly from the wrapped model, with no
 * dependence on a period.
 */
using ZALVOTRO.ComponentModel.MVVM;
using ZALVOTRO.School.Untis;

namespace ZALVOTRO.UntisTool.Modul.Untis.ViewModels;

/// <summary>
/// Wrapper for <see cref="Schülergruppe"/>.
/// </summary>
public class SchülergruppeViewModel(Schülergruppe model) : ViewModel<Schülergruppe>(model)
{
    public string Name => Model.Name;
    public string Langname => Model.Langname;
    public Fach Fach => Model.Fach;
}
