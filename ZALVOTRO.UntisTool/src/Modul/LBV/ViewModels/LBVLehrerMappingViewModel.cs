/*
 * Wraps one teacher mapping for display and validation in a grid. Most properties are read-only
 * views of the Untis data on the model. AnzahlSchulen and IsIgnoredLBV write through to the model.
 * The validation attributes are gated by private condition properties derived from IsIgnoredLBV
 * and the model's flags. Object-level checks come from the linked UntisElement and the
 * LehrkraftService. Hinweise gathers the validation results and is re-announced whenever the model
 * changes.
 */
using CommunityToolkit.Mvvm.Input;
using ZALVOTRO.ComponentModel.DataAnnotations;
using ZALVOTRO.UntisTool.Models;
using ZALVOTRO.UntisTool.Modul.LBV.Services;
using ZALVOTRO.UntisTool.ViewModels;
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.Linq;

namespace ZALVOTRO.UntisTool.Modul.LBV.ViewModels
{
  public class LBVLehrerMappingViewModel : CustomMappingViewModel<LehrerMapping>, IValidatableObject
  {
    private LehrkraftService lehrkraftService;

    public LBVLehrerMappingViewModel(LehrerMapping model, LehrkraftService lehrkraftService) : base(model)
    {
      this.lehrkraftService = lehrkraftService;
    }

    /// <summary>
    /// Object-level validation only runs for a mapping that is not ignored and has an UntisElement.
    /// It concatenates the element's own results with the service's results. In every other case it
    /// returns an empty sequence, so an ignored or unlinked teacher reports no object-level errors.
    /// </summary>
    public IEnumerable<ValidationResult> Validate(ValidationContext validationContext)
    {
      if (!IsIgnoredLBV && Model.UntisElement is not null)
          return Model.UntisElement.Validate().Concat(lehrkraftService.Validate(Model.UntisElement));
      return [];
    }

    /// <summary>
    /// Hinweise is computed on every read, so after any model change a change event for it is
    /// raised. Without that event, a bound view would keep showing stale notes.
    /// </summary>
    protected override void OnModelPropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
    {
      base.OnModelPropertyChanged(sender, e);
      OnPropertyChanged(nameof(Hinweise));
    }

    /// <summary>
    /// The Vergütungsschlüssel is checked only for non-ignored mappings that have a Periode, and
    /// only for civil servants or teachers not marked part-time. For example, with IsBeamter null
    /// and IsTeilzeit true, nothing is checked. With IsBeamter true, part-time does not matter. A
    /// null IsTeilzeit counts as not part-time.
    /// </summary>
    private bool IsValidatingVergütungsschlüssel => !IsIgnoredLBV && Model.Periode is not null && (Model.IsBeamter == true || Model.IsTeilzeit != true);

    /// <summary>
    /// An empty or null address is not checked, so the e-mail is effectively optional.
    /// </summary>
    private bool IsValidatingEMail => !IsIgnoredLBV && !String.IsNullOrEmpty(EMail);

    /// <summary>
    /// The comparison is with false, not a negation, so a null IsReferendar also skips the
    /// Wochensoll range check.
    /// </summary>
    private bool IsValidatingWochenSoll => !IsIgnoredLBV && (Model.IsReferendar == false);

    [Display(Name = "Kürzel", ShortName = "Kürzel\n(Untis)", Description = "Kürzel (Untis)")]
    public string? Name => Model.Name;

    [Display(Name = "Nachname (Untis)", ShortName = "Nachname\n(Untis)", Description = "Der Nachname des Lehrers aus Untis")]
    [RequiredIf(nameof(IsIgnoredLBV), false, ErrorMessage = "Nachname (Untis) wird benötigt!")]
    public string? Nachname => Model.Nachname;

    [Display(Name = "Vorname (Untis)", ShortName = "Vorname\n(Untis)", Description = "Der Vorname des Lehrers aus Untis")]
    [RequiredIf(nameof(IsIgnoredLBV), false, ErrorMessage = "Vorname (Untis) wird benötigt!")]
    public string? Vorname => Model.Vorname;

    [Display(Name = "Geburtsdatum (Untis)", ShortName = "Geburtsdatum\n(Untis)", Description = "Das Geburtsdatum des Lehrers aus Untis")]
    [RequiredIf(nameof(IsIgnoredLBV), false, ErrorMessage = "Geburtsdatum (Untis) wird benötigt!")]
    public DateOnly? Geburtsdatum => Model.Geburtdatum;

    [Display(Name = "LBV-Nummer (Untis)", ShortName = "LBV-Nummer\n(Untis)", Description = "Die Personal-Nummer des Lehrers aus Untis")]
    [RequiredIf(nameof(IsIgnoredLBV), false, ErrorMessage = "LBV-Nummer (Untis) wird benötigt!")]
    public string? LBVNummer => Model.Personalnummer;

    [Display(Name = "Vergütungsschlüssel (Untis)", ShortName = "Vergütungsschlüssel\n(Untis)", Description = "Der Stundensatz des Lehrers aus Untis\n1 - gehobener Dienst aller Schulformen, soweit sie nicht unter Schlüssel 2 oder 3 fallen\n2 - gehobener Dienst aller Schulformen, deren Eingangsämter mindestens der BesGr A 12 zugeordnet sind, und des höheren Dienstes an Grund und Hauptschulen\n3 - gehobener Dienst aller Schulformen, deren Eingangsämter der BesGr A 13 zugeordnet sind, und des höheren Dienstes an Förder- und Realschulen\n4 - höherer Dienst an Gymnasien, berufsbildenden Schulen und Kollegschulen sowie des höheren Dienstes an Fachhochschulen")]
    [RequiredIf(nameof(IsValidatingVergütungsschlüssel), true, ErrorMessage = "Vergütungsschlüssel (Untis) wird benötigt!")]
    [RangeIf(1, 4, nameof(IsValidatingVergütungsschlüssel), true, ErrorMessage = "Der Vergütungsschlüssel muss zwischen 1 und 4 sein!")]
    public int? Verguetungsschluessel => Model.Vergütungsschlüssel;

    [Display(Name = "Statistik-Kennzeichen (Untis)", ShortName = "Statistik\n(Untis)", Description = "Das Statistik-Kennzeichen aus Untis\nL - Beamter auf Lebenszeit\nP - Beamter auf Probe\nN - Beamter, nebenamtlich (nicht hauptamtlich im Schuldienst)\nW - Beamter auf Widerruf (LAA)\nU - Angestellte, unbefristet (BAT-Vertrag)\nB - Angestellte, befristet (BAT-Vertrag)\nJ - Angestellte, nicht BAT-Vertrag\nS - Gestellungsvertrag\nX - Unentgeltlich Beschäftigte\n - zusätzlich -\nT - Teilzeit")]
    [MustContainsIf(nameof(IsIgnoredLBV), false, new object[] { 'L', 'P', 'N', 'W', 'U', 'B', 'J', 'S', 'X' }, ErrorMessage = "Statistik-Kennzeichen (Untis) ist ungültig!")]
    public School.Untis.Statistikkennzeichen Statistikkennzeichen => Model.Statistikkennzeichen ?? School.Untis.Statistikkennzeichen.Empty;

    [Display(Name = "Andere Schulen", ShortName = "Andere Schulen\n(LBV)")]
    public int AnzahlSchulen { get => Model.AndereSchulen; set => Model.AndereSchulen = value; }

    [Display(Name = "Rechtsverhältnis", Description = "Das Rechtsverhältnis ergibt sich aus dem Statistik-Kennzeichen")]
    [RequiredIf(nameof(IsIgnoredLBV), false, ErrorMessage = "Rechtsverhältnis wird benötigt!")]
    public string? Rechtsverhaeltnis => Model.Rechtsverhältnis;

    [Display(Name = "Wochensoll (Untis)", ShortName = "Wochensoll\n(Untis)", Description = "Das Wochensoll des Lehrers aus Untis")]
    [RangeIf(1, 100, nameof(IsValidatingWochenSoll), true, ErrorMessage = "Das Wochensoll muss zwischen 1 und 100 sein!")]
    public double? WochenSoll => Model.WochenSoll;

    [Display(Name = "E-Mail (Untis)", ShortName = "E-Mail\n(Untis)", Description = "Die E-Mail-Adresse des Lehrers aus Untis", AutoGenerateField = false)]
    [EmailAddressIf(nameof(IsValidatingEMail), true, ErrorMessage = "E-Mail (Untis) ist ungültig!")]
    public string? EMail => Model.EMail;

    [Display(Name = "Ignorieren (LBV)", ShortName = "Ignorieren\n(LBV)")]
    public bool IsIgnoredLBV { get => Model.IsIgnoredLBV; set => Model.IsIgnoredLBV = value; }

    /// <summary>
    /// Rebuilt from the current validation results on each access. It is not cached.
    /// </summary>
    public HinweisListe Hinweise => this.ValidationResults(null, null).ToHinweisListe();
  }
}
