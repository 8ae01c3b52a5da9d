/*
 * Exposes an Anrechnung's fields for display by passing each one through from Model. Jahreswert,
 * Prozent and ProzentBasis appear under English names, and the percentage column gets the short
 * header %.
 */
using System.ComponentModel.DataAnnotations;
using ZALVOTRO.ComponentModel.MVVM;
using ZALVOTRO.Core;
using ZALVOTRO.School.Untis;

namespace ZALVOTRO.UntisTool.Modul.Untis.ViewModels;

public sealed class AnrechnungViewModel(Anrechnung anrechnung) : ViewModel<Anrechnung>(anrechnung)
{
    public Statistikkennzeichen Statistik => Model.Statistik;
    public Lehrer Lehrer => Model.Lehrer;
    public Anrechnungsgrund? Grund => Model.Grund;
    public double Wochenwert => Model.Wochenwert;
    public NullableRange<DateOnly> Zeitbereich => Model.Zeitbereich;
    public string? Text => Model.Text;

    public double YearValue => Model.Jahreswert;

    [Display(ShortName = "%")]
    public double Percent => Model.Prozent;

    public ProzentBasis PercentBase => Model.ProzentBasis;
}
