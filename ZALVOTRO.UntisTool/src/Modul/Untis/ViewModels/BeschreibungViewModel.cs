/*
 * Thin view model exposing a Beschreibung's name and optional long name.
 */
using ZALVOTRO.ComponentModel.MVVM;
using ZALVOTRO.School.Untis;

namespace ZALVOTRO.UntisTool.Modul.Untis.ViewModels;

public class BeschreibungViewModel(Beschreibung model) : ViewModel<Beschreibung>(model)
{
    public string Name => Model.Name;
    public string? Langname => Model.Langname;
}
