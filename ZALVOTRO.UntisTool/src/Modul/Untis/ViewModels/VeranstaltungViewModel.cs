/*
 * Exposes a Veranstaltung for display: the teacher, class, room and absence collections as their
 * ToString text, plus the value and the counting flag unchanged.
 */
using ZALVOTRO.School.Untis;

namespace ZALVOTRO.UntisTool.Modul.Untis.ViewModels;

public class VeranstaltungViewModel(Veranstaltung veranstaltung) : CustomUntisAbsenzViewModel<Veranstaltung>(veranstaltung)
{
    public string Lehrer => Model.Lehrer.ToString();
    public string Klassen => Model.Klassen.ToString();
    public string Räume => Model.Räume.ToString();
    public string Absenzen => Model.Absenzen.ToString();
    public double Wert => Model.Wert;
    public bool Zählen => Model.Zählen;
}
