/*
 * Wraps a KlausurMapping for display in the mapping view. Most properties read straight through to
 * the model, Unterrichte flattens its list into one text, and IsNeutral is the only value written
 * back to the model. Hinweise is computed on every read from the Unterrichte count rather than
 * from validation attributes.
 */
using System.CodeDom.Compiler;
using System.ComponentModel;
using System.ComponentModel.DataAnnotations;
using System.Diagnostics.CodeAnalysis;

using CommunityToolkit.Mvvm.ComponentModel;

using ZALVOTRO.ComponentModel.DataAnnotations;
using ZALVOTRO.UntisTool.Models;

namespace ZALVOTRO.UntisTool.ViewModels;

/// <summary>
/// Repräsentiert ein KlausurMapping-Objekt und stellt alle notwendigen Eigenschaften für die zugehörige
/// CustomMappingView sowie die anzuzeigenden Validierfehler zur Verfügung.
/// </summary>
public sealed partial class KlausurMappingViewModel : ObservableObject, IHasHinweise
{
    private readonly KlausurMapping _Model;

    /// <summary>
    /// Erstellt das KlausurMappingViewModel-Objekt auf Basis des übergebenen KlausurMapping.
    /// </summary>
    /// <param name="model">Das KlausurMapping, auf dem dieses Objekt basiert.</param>
    public KlausurMappingViewModel (KlausurMapping model)
    {
        _Model = model;
    }

    /// <summary>
    /// View state held only in this object and never stored in _Model.
    /// </summary>
    [ ObservableProperty]
    [ Browsable (false)]
    public partial bool IsExpanded { get; set; }

    [RowColumn]
    [Display (Name = "Tag (Untis)", ShortName = "Tag\n(Untis)")]
    public System.DateOnly? Datum => _Model.Datum;

    [RowColumn]
    [Display (Name = "Von (Untis)", ShortName = "Von\n(Untis)")]
    public int? Von => _Model.Von;

    [RowColumn]
    [Display (Name = "Bis (Untis)", ShortName = "Bis\n(Untis)")]
    public int? Bis => _Model.Bis;

    [RowColumn]
    [Display (Name = "Name (Untis)", ShortName = "Name\n(Untis)")]
    public string Name => _Model.Name;

    [Display (Name = "Text (Untis)", ShortName = "Text\n(Untis)")]
    public string? Text => _Model.Text;

    [Display (Name = "Kurse (Untis)", ShortName = "Kurse\n(Untis)")]
    public string? Kurse => _Model.Kurse;

    [Display (Name = "Unterrichte (Untis)", ShortName = "Unterrichte\n(Untis)")]
    public string? Unterrichte
    {
        get
        {
            if (_Model.Unterrichte != null)
            {
                // Two entries A and B become "A, B"; a null list stays null rather than becoming
                // an empty string.
                return string.Join (", ", _Model.Unterrichte);
            }
            else
            {
                return null;
            }
        }
    }

    [Display (Name = "Lehrer (Untis)", ShortName = "Lehrer\n(Untis)")]
    public string? Lehrer => _Model.Lehrer;

    [Display (Name = "Räume (Untis)", ShortName = "Räume\n(Untis)")]
    public string? Raeume => _Model.Räume;

    [Display (Name = "Klassen (Untis)", ShortName = "Klassen\n(Untis)")]
    public string? Klassen => _Model.Klassen;

    /// <summary>
    /// A null IsAktiv in the model is shown as false.
    /// </summary>
    [Display (Name = "Vertretungsplanung  (Untis)", ShortName = "Vertretungsplanung\n(Untis)")]
    public bool IsAktiv => _Model.IsAktiv is true;

    [Display (Name = "Neutral zählen (LBV)", ShortName = "Neutral zählen\n(LBV)")]
    public bool IsNeutral
    {
        get => _Model.IsNeutral;
        // SetProperty writes through the callback and raises PropertyChanged only when the new
        // value differs from the current one.
        set => SetProperty (_Model.IsNeutral, value, (newValue) => _Model.IsNeutral = newValue);
    }

    [Display (Name = "Hinweise")]
    public HinweisListe Hinweise
    {
        get
        {
            // With a null list the lifted comparison is false, so no hint appears; exactly one
            // entry also gives no hint. Nothing here raises a change notification for Hinweise.
            if (_Model.Unterrichte?.Count > 1)
            {
                return new ([ "Mehr als ein Kurs in der Klausur!" ]);
            }
            else
            {
                return HinweisListe.Empty;
            }
        }
    }
}
