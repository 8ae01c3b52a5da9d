/*
 * Wraps a KlassenMapping as an ASD grid row. The Untis fields are read-only, while Jahrgang and
 * IsIgnoredASD can be edited. Validate passes the Untis element to KlasseExtender.Validate, and
 * Hinweise turns ValidationResults, resolved through Ioc.Default, into a HinweisListe. The
 * constructor subscribes to the model's PropertyChanged, and Model_PropertyChanged maps model
 * property names to view-model notifications so that bound cells and hints refresh.
 */
using System.ComponentModel;
using System.ComponentModel.DataAnnotations;
using CommunityToolkit.Mvvm.ComponentModel;
using CommunityToolkit.Mvvm.DependencyInjection;

using ZALVOTRO.Core;
using ZALVOTRO.ComponentModel.DataAnnotations;
using ZALVOTRO.ComponentModel.MVVM;
using ZALVOTRO.UntisTool.Models;

namespace ZALVOTRO.UntisTool.Modul.ASD.ViewModels;

/// <summary>
/// Mapping einer Untis-Klasse auf die ASD-spezifischen Felder.
/// </summary>
public sealed partial class ASDKlasseMappingViewModel : ViewModel<KlassenMapping>, IValidatableObject, IHasHinweise {
    /// <inheritdoc/>
    public IEnumerable<ValidationResult> Validate(ValidationContext validationContext) {
        // An ignored class, or a mapping without an Untis element, yields no results. In every
        // other case the checks in KlasseExtender decide.
        if (!IsIgnoredASD && Model.UntisElement is not null)
            return Modul.ASD.Models.KlasseExtender.Validate(Model.UntisElement);
        return [];
    }

    /// <summary>
    /// Zeigt an, ob Zweige einzeln angezeigt werden sollen.
    /// </summary>
    [ObservableProperty, Browsable(false)]
    public partial bool IsExpanded { get; set; }

    /// <inheritdoc cref="ASDKlasseMappingViewModel"/>
    public ASDKlasseMappingViewModel(KlassenMapping model) : base(model) {
        // This subscription keeps Jahrgang, Langname and Hinweise in step with changes made to the
        // model from elsewhere.
        Model.PropertyChanged += Model_PropertyChanged;
    }

    private void Model_PropertyChanged(object? sender, PropertyChangedEventArgs e) {
        switch (e.PropertyName) {
            // An empty name, Periode or IsIgnoredASD leads to a notification with an empty name,
            // which by convention means all properties may have changed. IsIgnoredASD feeds both
            // Validate and the RequiredIf rules, so every column and Hinweise have to be re-read.
            case ""
               or nameof(KlassenMapping.Periode)
               or nameof(KlassenMapping.IsIgnoredASD):
                OnPropertyChanged("");
                break;

            // JahrgangASD backs Jahrgang. A change can add or clear the "Jahrgang (ASD) wird
            // benötigt!" hint, so Hinweise is raised as well.
            case nameof(KlassenMapping.JahrgangASD):
                OnPropertyChanged(nameof(Jahrgang));
                OnPropertyChanged(nameof(Hinweise));
                break;

            // Langname affects only its own column. Property names not listed in this switch raise
            // nothing.
            case nameof(KlassenMapping.Langname):
                OnPropertyChanged(nameof(Langname));
                break;
        }
    }

    /// <summary>
    /// Name der Untisklasse.
    /// </summary>
    [Display(Name = "Name (Untis)", ShortName = "Name\n(Untis)")]
    public AlphaNumString Name => Model.Name;

    /// <summary>
    /// Alias der Untisklasse.
    /// </summary>
    [Display(Name = "Alias (Untis)", ShortName = "Alias\n(Untis)")]
    public AlphaNumString Alias => Model.UntisElement?.Alias ?? "";

    /// <summary>
    /// Langname der Untisklasse.
    /// </summary>
    [Display(Name = "Langname (Untis)", ShortName = "Langname\n(Untis)")]
    public string Langname => Model.Langname;

    /// <summary>
    /// Die Stufe, falls definiert.
    /// </summary>
    [Display(Name = "Stufe (Untis)", ShortName = "Stufe\n(Untis)")]
    [RequiredIf(nameof(IsIgnoredASD), false, ErrorMessage = "Stufe (Untis) wird benötigt!")]
    public AlphaNumString Stufe => Model.Stufe;

    /// <summary>
    /// Jahrgang der Klasse für die ASD.
    /// </summary>
    [Display(Name = "Jahrgang (ASD)", ShortName = "Jahrgang\n(ASD)")]
    [LookupKey("ZulJahrgänge")]
    [RequiredIf(nameof(IsValidJahrgang), true, ErrorMessage = "Jahrgang (ASD) wird benötigt!")]
    public string? Jahrgang {
        get => Model.JahrgangASD; 
        // SetModelField receives both names because the model property is JahrgangASD while the
        // bound property is Jahrgang.
        set => SetModelField(value, nameof(KlassenMapping.JahrgangASD), nameof(Jahrgang));
    }

    /// <summary>
    /// Signalisiert, dass diese Klasse beim Erstellen der ASD Informationen ignoriert wird.
    /// </summary>
    [Display(Name = "Ignorieren (ASD)", ShortName = "Ignorieren\n(ASD)")]
    public bool IsIgnoredASD {
        get => Model.IsIgnoredASD;
        set => Model.IsIgnoredASD = value;
    }

    /// <summary>
    /// Hidden from the grid. The RequiredIf on Jahrgang reads this property by name as its
    /// condition, so renaming it breaks that rule.
    /// </summary>
    [Browsable(false)]
    internal bool IsValidJahrgang => Model.IsValidJahrgangASD;

    /// <inheritdoc cref="IHasHinweise.Hinweise"/>
    public HinweisListe Hinweise => this.ValidationResults(Ioc.Default, null).ToHinweisListe();
}
