/*
 * Wraps an exam mapping for a table. Every Untis field is a read-only pass-through; only IsNeutral
 * can be edited, and it writes to the model. Each Display attribute gives a full column header and
 * a two-line short header. IsExpanded is UI state only and is hidden from attribute-driven
 * property views by Browsable(false).
 */
using System;
using System.ComponentModel;
using System.ComponentModel.DataAnnotations;

using CommunityToolkit.Mvvm.ComponentModel;

using ZALVOTRO.UntisTool.Models;

namespace ZALVOTRO.UntisTool.Modul.LBV.ViewModels;

public sealed partial class LBVKlausurMappingViewModel : ObservableObject
{
    public LBVKlausurMappingViewModel(KlausurMapping model)
    {
        this.model = model;
    }

    private readonly KlausurMapping model;

    [ObservableProperty]
    [Browsable(false)]
    public partial bool IsExpanded { get; set; }

    [Display(Name = "Tag (Untis)", ShortName = "Tag\n(Untis)")]
    public DateOnly? Datum => model.Datum;

    [Display(Name = "Von (Untis)", ShortName = "Von\n(Untis)")]
    public int? Von => model.Von;

    [Display(Name = "Bis (Untis)", ShortName = "Bis\n(Untis)")]
    public int? Bis => model.Bis;

    [Display(Name = "Name (Untis)", ShortName = "Name\n(Untis)")]
    public string? Name => model.Name;

    [Display(Name = "Text (Untis)", ShortName = "Text\n(Untis)")]
    public string? Text => model.Text;

    [Display(Name = "Kurse (Untis)", ShortName = "Kurse\n(Untis)")]
    public string? Kurse => model.Kurse;

    /// <summary>
    /// Joins the entries with ", " for display, and keeps null when the model has no list.
    /// </summary>
    [Display(Name = "Unterrichte (Untis)", ShortName = "Unterrichte\n(Untis)")]
    public string? Unterrichte => model.Unterrichte is null ? null : string.Join(", ", model.Unterrichte);

    [Display(Name = "Lehrer (Untis)", ShortName = "Lehrer\n(Untis)")]
    public string? Lehrer => model.Lehrer;

    [Display(Name = "Räume (Untis)", ShortName = "Räume\n(Untis)")]
    public string? Raeume => model.Räume;

    [Display(Name = "Klassen (Untis)", ShortName = "Klassen\n(Untis)")]
    public string? Klassen => model.Klassen;

    [Display(Name = "Vertretungsplanung (Untis)", ShortName = "Vertretungsplanung\n(Untis)")]
    public bool IsAktiv => model.IsAktiv ?? false;

    [Display(Name = "Neutral zählen (LBV)", ShortName = "Neutral zählen\n(LBV)")]
    public bool IsNeutral
    {
        get => model.IsNeutral;
        set
        {
            // Writes and notifies only on a real change, so setting the same value again raises no
            // PropertyChanged.
            if (value != model.IsNeutral)
            {
                model.IsNeutral = value;
                OnPropertyChanged(nameof(IsNeutral));
            }
        }
    }
}
