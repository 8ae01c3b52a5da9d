/*
 * Wraps a FachMapping model in a view model whose settable properties write straight through to
 * the model, while Name, Alias and Langname are read-only. Hints come from RequiredIf attributes
 * rather than from Validate: Fach is required only while IsIgnoredASD is false, and
 * UntStatFachgruppe only while IsIgnoredUntStat is false. Each forwarded model change also
 * re-raises Hinweise, which is rebuilt from validation on every read.
 */
using System.ComponentModel.DataAnnotations;
using CommunityToolkit.Mvvm.DependencyInjection;
using ZALVOTRO.ComponentModel.DataAnnotations;
using ZALVOTRO.UntisTool.Models;

namespace ZALVOTRO.UntisTool.ViewModels;

public class FachMappingViewModel : CustomMappingViewModel<FachMapping>, IValidatableObject, IHasHinweise
{
    public FachMappingViewModel(FachMapping model) : base(model)
    {
    }

    /// <summary>
    /// Returns nothing; the RequiredIf attributes on the properties are what produce this type's
    /// messages.
    /// </summary>
    public IEnumerable<ValidationResult> Validate(ValidationContext validationContext)
    {
        return [];
    }

    protected override void OnModelPropertyChanged(object? sender, System.ComponentModel.PropertyChangedEventArgs e)
    {
        base.OnModelPropertyChanged(sender, e);
        // Needed because toggling an Ignorieren flag changes which RequiredIf rules apply, so
        // hints must refresh even when the changed property is not the one being validated.
        OnPropertyChanged(nameof(Hinweise));
    }

    [RowColumn]
    [Display(Name = "Name (Untis)", ShortName = "Name\n(Untis)")]
    public string Name => Model.Name;

    [Display(Name = "Alias (Untis)", ShortName = "Alias\n(Untis)")]
    public string Alias => Model.Alias;

    [RowColumn]
    [Display(Name = "Langame (Untis)", ShortName = "Langame\n(Untis)")]
    public string Langname => Model.Langname;

    /// <summary>
    /// For example, with IsIgnoredASD true the RequiredIf rule does not apply to Fach; with it
    /// false, a missing Fach yields "Fach (ASD) wird benötigt!".
    /// </summary>
    [Display(Name = "Fach (amtlich)", ShortName = "Fach\n(ASD)")]
    [LookupKey("Fach")]
    [RequiredIf(nameof(IsIgnoredASD), false, ErrorMessage = "Fach (ASD) wird benötigt!")]
    public string Fach
    {
        get => Model.Fach;
        set => Model.Fach = value;
    }

    [Display(Name = "Kursart (ASD)", ShortName = "Kursart\n(ASD)")]
    [LookupKey("Kursart")]
    public string Kursart
    {
        get => Model.Kursart;
        set => Model.Kursart = value;
    }

    [Display(Name = "Bilingual (ASD)", ShortName = "Bilingual\n(ASD)")]
    [LookupKey("Bilingual")]
    public string Bilingual
    {
        get => Model.Bilingual;
        set => Model.Bilingual = value;
    }

    /// <summary>
    /// Nullable, so null leaves the Fachgruppe unset; this rule is tied to IsIgnoredUntStat, not to
    /// IsIgnoredASD.
    /// </summary>
    [Display(Name = "Fachgruppe (UntStat)", ShortName = "Fachgruppe\n(UntStat)")]
    [LookupKey("UntStat_Fachgruppe")]
    [RequiredIf(nameof(IsIgnoredUntStat), false, ErrorMessage = "Fachgruppe (UntStat) wird benötigt!")]
    public int? UntStatFachgruppe
    {
        get => Model.UntStatFachgruppe;
        set => Model.UntStatFachgruppe = value;
    }


    [Display(Name = "Ignorieren (ASD)", ShortName = "Ignorieren\n(ASD)")]
    public bool IsIgnoredASD
    {
        get => Model.IsIgnoredASD;
        set => Model.IsIgnoredASD = value;
    }
    /// <summary>
    /// No RequiredIf rule in this class refers to this flag, so changing it does not change which
    /// hints are produced.
    /// </summary>
    [Display(Name = "Ignorieren (LBV)", ShortName = "Ignorieren\n(LBV)")]
    public bool IsIgnoredLBV
    {
        get => Model.IsIgnoredLBV;
        set => Model.IsIgnoredLBV = value;
    }
    [Display(Name = "Ignorieren (UntStat)", ShortName = "Ignorieren\n(UntStat)")]
    public bool IsIgnoredUntStat
    {
        get => Model.IsIgnoredUntStat;
        set => Model.IsIgnoredUntStat = value;
    }
    /// <summary>
    /// Unlike Anrechnungsgrund, no service provider is passed into validation here.
    /// </summary>
    public HinweisListe Hinweise => this.ValidationResults().ToHinweisListe();
}
