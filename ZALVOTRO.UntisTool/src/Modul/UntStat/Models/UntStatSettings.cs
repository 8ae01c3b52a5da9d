/*
 * A single observable report option, labelled as hiding lessons held as planned, defaulting to
 * false.
 */
using System.ComponentModel;
using CommunityToolkit.Mvvm.ComponentModel;

namespace ZALVOTRO.UntisTool.Modul.UntStat.Models;

public sealed partial class UntStatSettings : ObservableObject
{
    [Description("Gehalten wie geplant verstecken")]
    [DefaultValue(false)]
    [ObservableProperty]
    public partial bool Bericht_HideGehaltenWieGeplant { get; set; }
}
