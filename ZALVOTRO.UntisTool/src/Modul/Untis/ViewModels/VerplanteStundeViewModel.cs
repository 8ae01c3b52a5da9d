using ZALVOTRO.ComponentModel.MVVM;
using ZALVOTRO.School;
using ZALVOTRO.School.Untis;
using ZALVOTRO.School.Untis.Abstraction;
using ZALVOTRO.School.Untis.Collections;

namespace ZALVOTRO.UntisTool.Modul.Untis.ViewModels;

/// <summary>
/// Beschreibt den <see cref="ViewModel{TItem}"/> einer <see cref="VerplanteStunde"/> von WebUntis.
/// </summary>
/// <param name="verplanteStunde">Die als <see cref="VerplanteStunde"/> zu verwendende Instanz.</param>
public sealed class VerplanteStundeViewModel(VerplanteStunde verplanteStunde) : ViewModel<VerplanteStunde>(verplanteStunde)
{
    /// <summary>
    /// Position, teacher, subject, classes and value are passed straight through from the model,
    /// with nothing cached.
    /// </summary>
    public DateAndHour Position => Model.Position;

    public Lehrer Lehrer => Model.Lehrer;

    public Fach Fach => Model.Fach;

    public KlassenCollection Klassen => Model.Klassen;

    public double Wert => Model.Wert;
}
