using System.CodeDom.Compiler;
using System.Collections.Generic;
using System.ComponentModel;
using System.ComponentModel.DataAnnotations;
using System.Diagnostics.CodeAnalysis;

using CommunityToolkit.Mvvm.ComponentModel;

using ZALVOTRO.ComponentModel.DataAnnotations;
using ZALVOTRO.Core;
using ZALVOTRO.School.NRW;
using ZALVOTRO.UntisTool.Models;

namespace ZALVOTRO.UntisTool.ViewModels;

/// <summary>
/// Repräsentiert ein KlassenMapping-Objekt und stellt alle notwendigen Eigenschaften für das
/// zugehörige CustomMappingView zur Verfügung.
/// </summary>
public sealed class KlasseMappingViewModel : CustomMappingViewModel<KlassenMapping>, IValidatableObject, IHasHinweise
{
    /// <summary>
    /// Erstellt das KlassenMappingViewModel-Objekt auf Basis des übergebenen KlassenMapping.
    /// </summary>
    /// <param name="model">Das KlassenMapping, auf dem dieses Objekt basiert.</param>
    public KlasseMappingViewModel (KlassenMapping model) : base (model) { }

    /// <summary>
    /// Führt eine benutzerdefinierte Validierung dieses Objektes durch und gibt ggf. Validierungsfehler
    /// zurück. Die herkömmliche Validierung über Validator.ValidateAttribute fehlt komplett in MAUI.
    /// </summary>
    /// <param name="validationContext">Der Context der Validierung.</param>
    /// <returns>Eine Auflistung von möglichen Validierungsfehlern.</returns>
    public IEnumerable<ValidationResult> Validate (ValidationContext validationContext)
        => [ ];

    /// <summary>
    /// Keeps the row's hint list live, so a change to any model property also re-evaluates
    /// Hinweise.
    /// </summary>
    protected override void OnModelPropertyChanged (object? sender, PropertyChangedEventArgs e)
    {
        // The base handling runs first, so its notifications go out before Hinweise is re-read.
        base.OnModelPropertyChanged (sender, e);

        // Mögliche Information, die von einem Validierungsfehler in diesem Viewmodel abhängig ist. Die
        // Sichtbarkeit des Hinweise-Icon in CustomMappingView wird dann neu gebunden und aktualisiert bzw.
        // ausgeblendet.
        OnPropertyChanged (nameof (Hinweise));
    }

    /// <summary>
    /// RowColumn marks the columns that identify the row; Name and Langname come from Untis and are
    /// read-only here.
    /// </summary>
    [RowColumn]
    [Display (Name = "Name (Untis)", ShortName = "Name\n(Untis)")]
    public AlphaNumString Name => (AlphaNumString)Model.Name;

    /// <summary>
    /// The cast is applied to a nullable Alias as well; what it yields for null depends on the
    /// AlphaNumString conversion.
    /// </summary>
    [Display (Name = "Alias (Untis)", ShortName = "Alias\n(Untis)")]
    public AlphaNumString? Alias => (AlphaNumString)Model.Alias;

    [RowColumn]
    [Display (Name = "Langname (Untis)", ShortName = "Langname\n(Untis)")]
    public string Langname => (string)Model.Langname;

    [Display (Name = "Stufe (Untis)", ShortName = "Stufe\n(Untis)")]
    public AlphaNumString Stufe => (AlphaNumString)Model.Stufe;

    /// <summary>
    /// RequiredIf is keyed to IsValidJahrgang being true, so the hint appears only while the model
    /// reports the year as valid and the value is empty.
    /// </summary>
    [Display (Name = "Jahrgang (ASD)", ShortName = "Jahrgang\n(ASD)"), LookupKey ("ZulJahrgänge")]
    [RequiredIf (nameof (IsValidJahrgang), true, ErrorMessage = "Jahrgang (ASD) wird benötigt!")]
    public string? JahrgangASD { get => Model.JahrgangASD; set => Model.JahrgangASD = value; }

    /// <summary>
    /// Hidden from the grid; it exists only as the condition that the RequiredIf on JahrgangASD
    /// reads by name.
    /// </summary>
    [Browsable (false)]
    private bool IsValidJahrgang => Model.IsValidJahrgangASD;

    /// <summary>
    /// Stufe (UntStat) is required unless the class is ignored for UntStat; setting
    /// IsIgnoredUntStat to true removes the hint.
    /// </summary>
    [Display (Name = "Stufe (UntStat)", ShortName = "Stufe\n(UntStat)")]
    [RequiredIf (nameof (IsIgnoredUntStat), false, ErrorMessage = "Stufe (UntStat) wird benötigt!")]
    public KlassenStufe? KlassenStufe
    {
        get => Model.KlassenStufe;
        set => Model.KlassenStufe = value;
    }

    [Display (Name = "Ignorieren (ASD)", ShortName = "Ignorieren\n(ASD)")]
    public bool IsIgnoredASD
    {
        get => Model.IsIgnoredASD;
        set => Model.IsIgnoredASD = value;
    }

    [Display (Name = "Ignorieren (UntStat)", ShortName = "Ignorieren\n(UntStat)")]
    public bool IsIgnoredUntStat
    {
        get => Model.IsIgnoredUntStat;
        set => Model.IsIgnoredUntStat = value;
    }

    /// <summary>
    /// Rebuilt on every read from the attribute validation results, so it reflects the current
    /// model state and caches nothing.
    /// </summary>
    public HinweisListe Hinweise => this.ValidationResults (null, null).ToHinweisListe ();
}
