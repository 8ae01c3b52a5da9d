using System.ComponentModel;
using System.ComponentModel.DataAnnotations;

using CommunityToolkit.Mvvm.DependencyInjection;

using ZALVOTRO.ComponentModel.DataAnnotations;
using ZALVOTRO.UntisTool.Models;
using ZALVOTRO.UntisTool.ViewModels;

namespace ZALVOTRO.UntisTool.Modul.ASD.ViewModels;

/// <summary>
/// Mapping eines Untis-Fachs auf die Felder des ASD (`Fach`, `Kursart` und `Bilingual`).
/// </summary>
public class ASDFachMappingViewModel(FachMapping model) : CustomMappingViewModel<FachMapping>(model), IValidatableObject, IHasHinweise {
    /// <inheritdoc/>
    public IEnumerable<ValidationResult> Validate(ValidationContext validationContext) => [];

    /// <inheritdoc/>
    protected override void OnModelPropertyChanged(object? sender, PropertyChangedEventArgs e) {
        // Let the base class forward the model change first; Hinweise is raised afterwards because
        // any edit to the model can change the validation result of this row.
        base.OnModelPropertyChanged(sender, e);
        // Hinweise is computed on each read and has no backing field, so the view only refreshes
        // the hints when this event is raised.
        OnPropertyChanged(nameof(Hinweise));
    }

    /// <summary>
    /// Name des zu mappenden Untis-Fachs.
    /// </summary>
    [Display(Name = "Name (Untis)", ShortName = "Name\n(Untis)")]
    public string Name => Model.Name;

    /// <summary>
    /// Alias des zu mappenden Untis-Fachs.
    /// </summary>
    [Display(Name = "Alias (Untis)", ShortName = "Alias\n(Untis)")]
    public string Alias => Model.Alias;

    /// <summary>
    /// Langname des zu mappenden Untis-Fachs.
    /// </summary>
    [Display(Name = "Langname (Untis)", ShortName = "Langname\n(Untis)")]
    [ReadOnly(true)]
    public string Langname => Model.Langname;

    /// <summary>
    /// ASD-Fachschlüssel (`Fach`).
    /// </summary>
    [Display(Name = "Fach (ASD)", ShortName = "Fach\n(ASD)")]
    [LookupKey("Fach")]
    [RequiredIf(nameof(IsIgnoredASD), false, ErrorMessage = "Fach (ASD) wird benötigt!")]
    public string? Fach {
        // The value is written straight to the model with no change notification here; the view
        // learns of it through OnModelPropertyChanged.
        get => Model.Fach;
        set => Model.Fach = value;
    }

    /// <summary>
    /// ASD-Kursart (`Kursart`).
    /// </summary>
    [LookupKey("Kursart")]
    [Display(Name = "Kursart (ASD)", ShortName = "Kursart\n(ASD)")]
    public string? Kursart {
        get => Model.Kursart;
        set => Model.Kursart = value;
    }

    /// <summary>
    /// ASD-Kennzeichnung für bilingualen Unterricht (`Bilingual`).
    /// </summary>
    [Display(Name = "Bilingual (ASD)", ShortName = "Bilingual\n(ASD)")]
    [LookupKey("Bilingual")]
    public string? Bilingual {
        get => Model.Bilingual;
        set => Model.Bilingual = value;
    }

    /// <summary>
    /// Signalisiert, dass dieses Fach beim Erstellen der ASD Informationen ignoriert wird.
    /// </summary>
    [Display(Name = "Ignorieren (ASD)", ShortName = "Ignorieren\n(ASD)")]
    public bool IsIgnoredASD {
        // Setting this to true turns off the RequiredIf rule on Fach, so an ignored subject never
        // reports a missing Fach key.
        get => Model.IsIgnoredASD;
        set => Model.IsIgnoredASD = value;
    }

    /// <inheritdoc/>
    public HinweisListe Hinweise => this.ValidationResults(Ioc.Default, null).ToHinweisListe();
}
