/*
 * Read-only grid view of an Absenzgrund. Each property reads straight from the captured
 * constructor parameter, so every read reflects the current model.
 */
using System.ComponentModel.DataAnnotations;
using CommunityToolkit.Mvvm.ComponentModel;
using ZALVOTRO.School.Untis;

namespace ZALVOTRO.UntisTool.Modul.Untis.ViewModels;

/// <summary>
/// Display attributes give short column headers and fuller descriptions. No property raises change
/// notifications, even though the class derives from ObservableObject.
/// </summary>
public class AbsenzgrundViewModel(Absenzgrund absenzgrund) : ObservableObject
{
    [Display(Description = "Kurzname")]
    public string Name => absenzgrund.Name;

    public string Langname => absenzgrund.Langname;

    [Display(Name = "Entf zählen", Description = "Entfälle zählen")]
    public bool IsEntfallZählen => absenzgrund.IsEntfallZählen;

    [Display(Name = "FS n. zählen", Description = "Freisetzungen nicht zählen")]
    public bool IsFreisetzungNichtZählen => absenzgrund.IsFreisetzungNichtZählen;

    [Display(Name = "N. in Abs.kopf", Description = "Nicht im Absenzkopf anzeigen")]
    public bool IsNichtInAbsenzkopf => absenzgrund.IsNichtInAbsenzkopf;

    [Display(Name = "Statistik", Description = "Statistik-Kennzeichen")]
    public string? Statistikkennzeichen => absenzgrund.Statistikkennzeichen;
}
