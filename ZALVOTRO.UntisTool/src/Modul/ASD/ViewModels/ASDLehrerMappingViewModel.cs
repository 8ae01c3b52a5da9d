/*
 * Wraps a LehrerMapping as an ASD grid row. The Untis key, alias and names are read-only, and only
 * IsIgnoredASD can be edited. Validate passes the Untis element to LehrerExtender.Validate unless
 * the teacher is ignored or has no element. Hinweise collects ValidationResults through
 * Ioc.Default into a HinweisListe, and OnModelPropertyChanged raises Hinweise after every model
 * change.
 */
using System.ComponentModel;
using System.ComponentModel.DataAnnotations;

using CommunityToolkit.Mvvm.DependencyInjection;

using ZALVOTRO.ComponentModel.DataAnnotations;
using ZALVOTRO.UntisTool.Models;
using ZALVOTRO.UntisTool.ViewModels;

namespace ZALVOTRO.UntisTool.Modul.ASD.ViewModels;

/// <summary>
/// Mapping eines Untis-Lehrers für die ASD.
/// </summary>
public sealed class ASDLehrerMappingViewModel : CustomMappingViewModel<LehrerMapping>, IValidatableObject, IHasHinweise {
    /// <inheritdoc/>
    public ASDLehrerMappingViewModel(LehrerMapping model) : base(model) { }

    /// <inheritdoc/>
    public IEnumerable<ValidationResult> Validate(ValidationContext validationContext) {
        // An ignored teacher, or one without an Untis element, produces no validation results, so
        // ticking IsIgnoredASD removes those hints.
        if (!IsIgnoredASD && Model.UntisElement is not null)
            return Modul.ASD.Models.LehrerExtender.Validate(Model.UntisElement);
        return [];
    }

    /// <inheritdoc/>
    protected override void OnModelPropertyChanged(object? sender, PropertyChangedEventArgs e) {
        base.OnModelPropertyChanged(sender, e);
        // Raised for every model change, whatever property changed, because Hinweise is recomputed
        // on each read and has no model property that would notify for it.
        OnPropertyChanged(nameof(Hinweise));
    }

    /// <inheritdoc cref="LehrerMapping.Key"/>
    [Display(Name = "Kürzel (Untis)", ShortName = "Kürzel\n(Untis)")]
    public string Name => Model.Key;

    /// <inheritdoc cref="LehrerMapping.Alias"/>
    [Display(Name = "Alias (Untis)", ShortName = "Alias\n(Untis)")]
    public string Alias => Model.Alias;

    /// <summary>
    /// <inheritdoc cref="LehrerMapping.Nachname"/>
    /// </summary>
    [Display(Name = "Nachname (Untis)", ShortName = "Nachname\n(Untis)")]
    public string Nachname => Model.Nachname;

    /// <summary>
    /// <inheritdoc cref="LehrerMapping.Vorname"/>
    /// </summary>
    [Display(Name = "Vorname (Untis)", ShortName = "Vorname\n(Untis)")]
    public string Vorname => Model.Vorname;

    /// <summary>
    /// Signalisiert, dass dieser Lehrer beim Erstellen der ASD Informationen ignoriert wird.
    /// </summary>
    [Display(Name = "Ignorieren (ASD)", ShortName = "Ignorieren\n(ASD)")]
    public bool IsIgnoredASD {
        // Setting this changes what Validate returns. When the model reports the change, Hinweise
        // refreshes through OnModelPropertyChanged.
        get => Model.IsIgnoredASD;
        set => Model.IsIgnoredASD = value;
    }

    /// <inheritdoc cref="IHasHinweise.Hinweise"/>
    public HinweisListe Hinweise => this.ValidationResults(Ioc.Default, null).ToHinweisListe();
}
