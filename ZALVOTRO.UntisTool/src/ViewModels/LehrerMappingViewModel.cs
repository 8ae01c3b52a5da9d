using System.Collections.Generic;
using System.ComponentModel;
using System.ComponentModel.DataAnnotations;
using System.Linq;

using ZALVOTRO.ComponentModel;
using ZALVOTRO.ComponentModel.DataAnnotations;
using ZALVOTRO.Core;
using ZALVOTRO.School.Untis;
using ZALVOTRO.UntisTool.Models;
using ZALVOTRO.UntisTool.Modul.ASD.Models;
using ZALVOTRO.UntisTool.Modul.LBV.Services;

namespace ZALVOTRO.UntisTool.ViewModels;

/// <summary>
/// Repräsentiert ein LehrerMapping-Objekt und stellt alle notwendigen Eigenschaften für das zugehörige
/// CustomMappingView zur Verfügung.
/// </summary>
public sealed class LehrerMappingViewModel : CustomMappingViewModel<LehrerMapping>, IValidatableObject, IHasHinweise
{
    private readonly LehrkraftService _LehrkraftService;

    /// <summary>
    /// Erstellt das LehrerMappingViewModel-Objekt auf Basis des übergebenen LehrerMapping mit Hilfe des von
    /// Dependency Injection bereitgestellten LehrkraftService.
    /// </summary>
    /// <param name="model">Das LehrerMapping, auf dem dieses Objekt basiert.</param>
    /// <param name="lehrkraftService">Der von Dependency Injection übergebene LehrkraftService.</param>
    public LehrerMappingViewModel (LehrerMapping model, LehrkraftService lehrkraftService) : base (model)
        => _LehrkraftService = lehrkraftService;

    /// <summary>
    /// Führt eine benutzerdefinierte Validierung dieses Objektes durch und gibt ggf. Validierungsfehler
    /// zurück. Die herkömmliche Validierung über Validator.ValidateAttribute fehlt komplett in MAUI.
    /// </summary>
    /// <param name="validationContext">Der Context der Validierung.</param>
    /// <returns>Eine Auflistung von möglichen Validierungsfehlern.</returns>
    public IEnumerable<ValidationResult> Validate (ValidationContext validationContext)
    {
        IEnumerable<ValidationResult> errors = Enumerable.Empty<ValidationResult> ();

        // Only a Lehrer element is validated; any other element type, or null, yields no errors.
        if (Model.UntisElement is Lehrer lehrer)
        {
            // The shared Untis checks run only when the teacher takes part in all three exports;
            // ignoring any one of them skips these checks.
            if (!IsIgnoredASD && !IsIgnoredLBV && !IsIgnoredUntStat)
            {
                // Union removes duplicate results, but only those that compare equal;
                // ValidationResult instances with the same message do not count as equal.
                errors = errors.Union (Models.LehrerExtender.Validate (lehrer));
            }

            if (!IsIgnoredASD)
            {
                errors = errors.Union (Modul.ASD.Models.LehrerExtender.Validate (lehrer));
            }

            if (!IsIgnoredLBV)
            {
                // The LBV check goes through the injected service, so its rules can depend on
                // state that the service holds.
                errors = errors.Union (_LehrkraftService.Validate (lehrer));
            }
        }

        // The result is lazy; the validators run only when the caller enumerates it, and they run
        // again on each enumeration.
        return errors;
    }

    /// <summary>
    /// Keeps the hint icon in step with the model, because Hinweise is derived from the validation
    /// and is never stored.
    /// </summary>
    protected override void OnModelPropertyChanged (object? sender, PropertyChangedEventArgs e)
    {
        base.OnModelPropertyChanged (sender, e);

        // Mögliche Information, die von einem Validierungsfehler in diesem Viewmodel abhängig ist. Die
        // Sichtbarkeit des Hinweise-Icon in CustomMappingView wird dann neu gebunden und aktualisiert bzw.
        // ausgeblendet.
        OnPropertyChanged (nameof (Hinweise));
    }

    /// <summary>
    /// Gibt an, ob die Validierung des Vergütungsschlüssels aktuell möglich ist.
    /// </summary>
    private bool IsValidatingVergütungsschlüssel
        => !IsIgnoredLBV && Model.Periode != null && (Model.IsBeamter is true || Model.IsTeilzeit is not true);

    /// <summary>
    /// Gibt an, ob die Validierung der E-Mail-Adresse aktuell möglich ist.
    /// </summary>
    private bool IsValidatingEMail => !IsIgnoredLBV && !string.IsNullOrEmpty (EMail);

    /// <summary>
    /// Gibt an, ob die Validierung des Wochensolls aktuell möglich ist.
    /// </summary>
    private bool IsValidatingWochenSoll => !IsIgnoredLBV && Model.IsReferendar is false;

    /// <summary>
    /// Das Kürzel der Lehrkraft aus Untis (wird zum Vergleich mit ASD benötigt).
    /// </summary>
    [RowColumn]
    [Display (Name = "Kürzel (Untis)", ShortName = "Kürzel\n(Untis)", Description = "Kürzel (Untis)")]
    public string Name => Model.Name;

    /// <summary>
    /// Alias carries no validation and is not a row column.
    /// </summary>
    [Display (Name = "Alias (Untis)", ShortName = "Alias\n(Untis)")]
    public string? Alias => Model.Alias;

    /// <summary>
    /// Der Nachname der Lehrkraft aus Untis (wird zum Vergleich mit ASD benötigt).
    /// </summary>
    [RowColumn]
    [Display (Name = "Nachname (Untis)", ShortName = "Nachname\n(Untis)",
        Description = "Der Nachname der Lehrkraft aus Untis")]
    [RequiredIf (nameof (IsIgnoredLBV), false, ErrorMessage = "Nachname (Untis) wird benötigt!")]
    public string? Nachname => Model.Nachname;

    /// <summary>
    /// Der Vorname der Lehrkraft aus Untis (wird zum Vergleich mit ASD benötigt).
    /// </summary>
    [RowColumn]
    [Display (Name = "Vorname (Untis)", ShortName = "Vorname\n(Untis)",
        Description = "Der Vorname der Lehrkraft aus Untis")]
    [RequiredIf (nameof (IsIgnoredLBV), false, ErrorMessage = "Vorname (Untis) wird benötigt!")]
    public string? Vorname => Model.Vorname;

    /// <summary>
    /// Das Geburtsdatum der Lehrkraft aus Untis (wird zum Exporter von Untis nach LBV benötigt).
    /// </summary>
    [Display (Name = "Geburtsdatum (Untis)", ShortName = "Geburtsdatum\n(Untis)",
        Description = "Das Geburtsdatum der Lehrkraft aus Untis")]
    [RequiredIf (nameof (IsIgnoredLBV), false, ErrorMessage = "Geburtsdatum (Untis) wird benötigt!")]
    public System.DateOnly? Geburtsdatum => Model.Geburtdatum;

    /// <summary>
    /// Die Personal-Nummer der Lehrkraft aus Untis (wird zum Exporter von Untis nach LBV benötigt).
    /// </summary>
    [Display (Name = "LBV-Nummer (Untis)", ShortName = "LBV-Nummer\n(Untis)",
        Description = "Die Personal-Nummer der Lehrkraft aus Untis")]
    [RequiredIf (nameof (IsIgnoredLBV), false, ErrorMessage = "LBV-Nummer (Untis) wird benötigt!")]
    public string? LBVNummer => Model.Personalnummer;

    /// <summary>
    /// Der Vergütungsschlüssel der Lehrkraft aus Untis (wird zum Exporter von Untis nach LBV benötigt):
    /// 1 - gehobener Dienst aller Schulformen, soweit sie nicht unter Schlüssel 2 oder 3 fallen
    /// 2 - gehobener Dienst aller Schulformen, deren Eingangsämter mindestens der BesGr A 12 zugeordnet sind,
    ///     und des höheren Dienstes an Grund und Hauptschulen
    /// 3 - gehobener Dienst aller Schulformen, deren Eingangsämter der BesGr A 13 zugeordnet sind, und des
    ///     höheren Dienstes an Förder- und Realschulen
    /// 4 - höherer Dienst an Gymnasien, berufsbildenden Schulen und Kollegschulen sowie des höheren Dienstes
    ///     an Fachhochschulen
    /// </summary>
    [Display (Name = "Vergütungsschlüssel (Untis)", ShortName = "V-Schlüssel\n(Untis)",
        Description = "Der Stundensatz der Lehrkraft aus Untis\n" +
            "1 - gehobener Dienst aller Schulformen, soweit sie nicht unter Schlüssel 2 oder 3 fallen\n" +
            "2 - gehobener Dienst aller Schulformen, deren Eingangsämter mindestens der BesGr A 12 " +
                "zugeordnet sind, und des höheren Dienstes an Grund und Hauptschulen\n" +
            "3 - gehobener Dienst aller Schulformen, deren Eingangsämter der BesGr A 13 zugeordnet sind," +
                " und des höheren Dienstes an Förder- und Realschulen\n" +
            "4 - höherer Dienst an Gymnasien, berufsbildenden Schulen und Kollegschulen sowie des höheren" +
                " Dienstes an Fachhochschulen")]
    [RequiredIf (nameof (IsValidatingVergütungsschlüssel), true,
        ErrorMessage = "Vergütungsschlüssel (Untis) wird benötigt!")]
    [RangeIf (1, 4, nameof (IsValidatingVergütungsschlüssel), true,
        ErrorMessage = "Der Vergütungsschlüssel muss zwischen 1 und 4 sein!")]
    [ Align (TextAlignment.Center)]
    public int? Verguetungsschluessel => Model.Vergütungsschlüssel;

    /// <summary>
    /// Das Statistik-Kennzeichen der Lehrkraft aus Untis (wird zum Exporter von Untis nach LBV benötigt).
    /// </summary>
    [Display (Name = "Statistik-Kennzeichen (Untis)", ShortName = "Statistik\n(Untis)",
        Description = "Das Statistik-Kennzeichen aus Untis\n" +
            "L - Beamter auf Lebenszeit\n" +
            "P - Beamter auf Probe\n" +
            "A - Beamter auf Probe zur Anstellung\n" +
            "N - Beamter, nebenamtlich (nicht hauptamtlich im Schuldienst)\n" +
            "W - Beamter auf Widerruf (LAA)\n" +
            "U - Angestellte, unbefristet (BAT-Vertrag)\n" +
            "B - Angestellte, befristet (BAT-Vertrag)\n" +
            "J - Angestellte, nicht BAT-Vertrag\n" +
            "S - Gestellungsvertrag\n" +
            "X - Unentgeltlich Beschäftigte\n" +
            " - zusätzlich -\n" +
            "T - Teilzeit")]
    [MustContainsIf (nameof (IsIgnoredLBV), false, ['L', 'P', 'A', 'N', 'W', 'U', 'B', 'J', 'S', 'X'],
        ErrorMessage = "Statistik-Kennzeichen (Untis) ist ungültig!")]
    public Statistikkennzeichen Statistikzeichen
        => Model.Statistikkennzeichen is Statistikkennzeichen status ? status : Statistikkennzeichen.Empty;

    /// <summary>
    /// Die Anzahl der Schulen, an denen die Lehrkraft eingesetzt ist (wird zum Exporter von Untis nach LBV
    /// benötigt).
    /// </summary>
    [Display (Name = "Andere Schulen", ShortName = "Andere Schulen\n(LBV)")]
    public int AnzahlSchulen { get => Model.AndereSchulen; set => Model.AndereSchulen = value; }

    /// <summary>
    /// Das Rechtsverhältnis der Lehrkraft aus welches sich aus dem Statistik-Kennzeichen ergibt, wird beim
    /// Exportieren von Untis in das LBV-Format benötigt.
    /// </summary>
    [Display (Name = "Rechtsverhältnis",
        Description = "Das Rechtsverhältnis ergibt sich aus dem Statistik-Kennzeichen")]
    [RequiredIf (nameof (IsIgnoredLBV), false, ErrorMessage = "Rechtsverhältnis wird benötigt!")]
    public string? Rechtsverhaeltnis => Model.Rechtsverhältnis;

    /// <summary>
    /// Das Wochensoll der Lehrkraft aus Untis (wird zum Exporter von Untis nach LBV benötigt).
    /// </summary>
    [Display (Name = "Wochensoll (Untis)", ShortName = "Wochensoll\n(Untis)",
        Description = "Das Wochensoll der Lehrkraft aus Untis")]
    [RangeIf (1, 100, nameof (IsValidatingWochenSoll), true,
        ErrorMessage = "Das Wochensoll muss zwischen 1 und 100 sein!")]
    public double? WochenSoll => Model.WochenSoll;

    /// <summary>
    /// Die E-Mail-Adresse der Lehrkraft aus Untis (wird zum Exporter von Untis nach LBV benötigt).
    /// </summary>
    [Display (Name = "E-Mail (Untis)", ShortName = "E-Mail\n(Untis)",
        Description = "Die E-Mail-Adresse der Lehrkraft aus Untis")]
    [EmailAddressIf (nameof (IsValidatingEMail), true, ErrorMessage = "E-Mail (Untis) ist ungültig!")]
    public string? EMail => Model.EMail;

    /// <summary>
    /// Any change to these flags goes through the model and so refreshes Hinweise through
    /// OnModelPropertyChanged.
    /// </summary>
    [Display (Name = "Ignorieren\n(ASD)")]
    public bool IsIgnoredASD { get => Model.IsIgnoredASD; set => Model.IsIgnoredASD = value; }

    /// <summary>
    /// The LBV flag gates most rules here: the names, birth date, number, status mark, legal
    /// relation, pay key, weekly quota and email.
    /// </summary>
    [Display (Name = "Ignorieren\n(LBV)")]
    public bool IsIgnoredLBV { get => Model.IsIgnoredLBV; set => Model.IsIgnoredLBV = value; }

    /// <summary>
    /// Also turns off the shared checks in Validate, even when ASD and LBV are still active.
    /// </summary>
    [Display (Name = "Ignorieren\n(UntStat)")]
    public bool IsIgnoredUntStat { get => Model.IsIgnoredUntStat; set => Model.IsIgnoredUntStat = value; }

    /// <summary>
    /// Combines the attribute rules with the Validate results, so the ignore flags shape which
    /// hints are shown.
    /// </summary>
    public HinweisListe Hinweise => this.ValidationResults (null, null).ToHinweisListe ();
}
