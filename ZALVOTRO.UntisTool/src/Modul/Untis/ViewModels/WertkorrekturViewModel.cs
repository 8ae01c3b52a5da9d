/*
 * Read-only wrapper over a Wertkorrektur that passes its date, kind, text and value straight
 * through from the model.
 */
using ZALVOTRO.ComponentModel.MVVM;
using ZALVOTRO.School.Untis;

namespace ZALVOTRO.UntisTool.Modul.Untis.ViewModels;

public sealed class WertkorrekturViewModel(Wertkorrektur wertkorrektur) : ViewModel<Wertkorrektur>(wertkorrektur)
{
    public DateOnly Datum => Model.Datum;

    public WertkorrekturenArt Art => Model.Art;

    public string Text => Model.Text;

    public double Wert => Model.Wert;
}
