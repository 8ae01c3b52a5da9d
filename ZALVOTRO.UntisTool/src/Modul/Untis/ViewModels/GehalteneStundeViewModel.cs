using ZALVOTRO.ComponentModel.MVVM;
using ZALVOTRO.School;
using ZALVOTRO.School.Untis;

namespace ZALVOTRO.UntisTool.Modul.Untis.ViewModels;

/// <summary>
/// View model representing a gehaltene Unterrichtsstunde (held lesson).
/// </summary>
public class GehalteneStundeViewModel(GehalteneStunde gehalteneStunde) : ViewModel<GehalteneStunde>(gehalteneStunde)
{
    /// <summary>Gets the position (date and hour) of the held lesson.</summary>
    public DateAndHour Position => Model.Position;
    /// <summary>Gets the combined names of all classes involved.</summary>
    public string Klassen => string.Join(",", Model.Klassen);
    /// <summary>Gets the name of the subject taught.</summary>
    public string Fach => Model.Fach?.ToString();
    /// <summary>Gets the name of the teacher.</summary>
    public string Lehrer => Model.Lehrer?.ToString();
    /// <summary>Gets the combined names of all rooms used.</summary>
    public string Raum => string.Join(",", Model.Räume);
}
