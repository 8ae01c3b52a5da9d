/*
 * Base view model for any CustomAbsenz type, exposing its number, reason, text and date span as
 * separate columns.
 */
using System.ComponentModel.DataAnnotations;
using ZALVOTRO.ComponentModel.MVVM;
using ZALVOTRO.School.Untis;
using ZALVOTRO.School.Untis.Abstraction;

namespace ZALVOTRO.UntisTool.Modul.Untis.ViewModels;

public class CustomUntisAbsenzViewModel<TAbsenz>(TAbsenz customAbsenz) : ViewModel<TAbsenz>(customAbsenz)
    where TAbsenz : CustomAbsenz
{
    public int Nummer => Model.Number;

    [Display(Name = "Von")]
    [DisplayFormat(DataFormatString = "dd.MM.yyyy")]
    public DateOnly VonDatum => Model.Date.Start.Date;

    [Display(Name = "Bis")]
    [DisplayFormat(DataFormatString = "dd.MM.yyyy")]
    public DateOnly BisDatum => Model.Date.End.Date;

    [Display(Name = "von Std.")]
    public int VonStunde => Model.Date.Start.Hour;

    [Display(Name = "bis Std.")]
    public int BisStunde => Model.Date.End.Hour;

    public Absenzgrund? Grund => Model.Grund;
    public string? Text => Model.Text;
}
