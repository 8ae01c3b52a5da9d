/*
 * Presents an AnrechnungsgrundMapping as a grid row: Kürzel and Langname are read-only, and the
 * ASD Grund and ignore flag are edited directly on the model. Validation is delegated to
 * AnrechnungsgrundExtender.Validate. Hinweise is rebuilt from those validation results on each
 * read, so every model change also announces Hinweise to make the UI read it again.
 */
using System.ComponentModel.DataAnnotations;
using CommunityToolkit.Mvvm.DependencyInjection;
using ZALVOTRO.ComponentModel.DataAnnotations;
using ZALVOTRO.UntisTool.Models;
using ZALVOTRO.UntisTool.Modul.ASD.Models;

namespace ZALVOTRO.UntisTool.ViewModels;

public class AnrechnungsgrundMappingViewModel : CustomMappingViewModel<AnrechnungsgrundMapping>, IValidatableObject, IHasHinweise
{
    public AnrechnungsgrundMappingViewModel(AnrechnungsgrundMapping model) : base(model)
    {
    }

    public IEnumerable<ValidationResult> Validate(ValidationContext validationContext)
        => AnrechnungsgrundExtender.Validate(Model, validationContext);

    protected override void OnModelPropertyChanged(object? sender, System.ComponentModel.PropertyChangedEventArgs e)
    {
        base.OnModelPropertyChanged(sender, e);
        // Any model property may change the validation outcome, so Hinweise is announced after the
        // base has forwarded the changed property's own name.
        OnPropertyChanged(nameof(Hinweise));
    }

    [RowColumn]
    [Display(Name = "Kürzel (Untis)", ShortName = "Kürzel\n(Untis)")]
    public string Name => Model.Key;

    [RowColumn]
    [Display(Name = "Langname (Untis)", ShortName = "Langname\n(Untis)")]
    public string Langname => Model.Langname;

    [Display(Name = "Grund (ASD)", ShortName = "Grund\n(ASD)")]
    [LookupKey("Anrechnungsgrund")]
    public string Grund
    {
        get => Model.Grund;
        set => Model.Grund = value;
    }

    [Display(Name = "Ignorieren (ASD)", ShortName = "Ignorieren\n(ASD)")]
    public bool IsIgnoredASD
    {
        get => Model.IsIgnoredASD;
        set => Model.IsIgnoredASD = value;
    }

    /// <summary>
    /// Nothing is cached; each get validates anew with Ioc.Default passed as the service provider,
    /// which is why OnModelPropertyChanged must raise this name.
    /// </summary>
    public HinweisListe Hinweise => this.ValidationResults(Ioc.Default).ToHinweisListe();
}
