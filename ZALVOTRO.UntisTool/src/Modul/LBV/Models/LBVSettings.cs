/*
 * Holds the user-editable settings of the LBV module, each property labelled with a German
 * Description attribute. Properties marked ObservableProperty are partial, so the CommunityToolkit
 * source generator supplies their bodies and raises change notifications through ObservableObject.
 * The plain auto-properties raise no notification, so bindings to them do not see later changes.
 * Initializers set the defaults, and one enum property is written to JSON as its name.
 */
using CommunityToolkit.Mvvm.ComponentModel;

using System.ComponentModel;
using System.IO;
using System.Text.Json.Serialization;

namespace ZALVOTRO.UntisTool.Modul.LBV.Models;

public partial class LBVSettings : ObservableObject
{
  [Description("Aktenzeichen")]
  public string Aktenzeichen { get; set; } = "";
  [Description("Bearbeiter/in")]
  public string Bearbeiter { get; set; } = "";
  [Description("Dienststelle bzw. Schule")]
  public string Dienststelle { get; set; } = "";
  [Description("E-Mail")]
  public string EMail { get; set; } = "";

  /// <summary>
  /// This partial declaration relies on the generator-produced implementation, and without
  /// ObservableProperty it has no body and the class does not compile.
  /// </summary>
  [DefaultValue(false)]
  [Description("Vertretungswert anstelle Unterrichtswert bei Freisetzungen zählen")]
  [ObservableProperty] public partial bool FreisetzungZaehltWert { get; set; }

  /// <summary>
  /// Defaults to an LBV-Mehrarbeit folder under the user's Documents folder, resolved once when the
  /// instance is created. The path is only combined here, not created.
  /// </summary>
  [Description("Export Pfad")]
  public string ExportDirectory { get; set; } = Path.Combine(
    Environment.GetFolderPath(Environment.SpecialFolder.MyDocuments),
    "LBV-Mehrarbeit");

  [Description("Bei Stattvertretungen die Differenz zwischen Vertretung und Unterrichtswert zählen")]
  [ObservableProperty] public partial bool StattvertretungZaehltDifferenz { get; set; }

  [Description("Wert aus Betreuungen als Vertretung zählen")]
  [ObservableProperty] public partial bool IncludeBetreuung { get; set; } = true;
  [DefaultValue(true)]
  [Description("Unterschrift von Stvl. Schulleitung")] public bool ZusatzBemerkung { get; set; }

  [Description("Wochenstundensoll")]
  [ObservableProperty] public partial double WochenStundenSoll { get; set; }

  [Description("Ab wann wird die neue Teilzeitquote benutzt")]
  [ObservableProperty] public partial DateOnly TeilzeitquoteAb { get; set; } = new(2026,1,1);
  

  /// <summary>
  /// JsonStringEnumConverter stores the enum member name rather than its number, so renaming a
  /// RoundingMode member breaks reading saved settings.
  /// </summary>
  [Description("Rundungslogik für die Bagatellgrenze")]
  [JsonConverter(typeof(JsonStringEnumConverter))]
  [ObservableProperty] public partial RoundingMode RundungBagatellgrenze { get; set; }

  /// <summary>
  /// The flag defaults to true.
  /// </summary>
  [Description("Mehrarbeit bei Teilzeitkräften wochenweise verrechnen")]
  [ObservableProperty] public partial bool TeilzeitWochenweise { get; set; } = true;

  [Description("Entfälle/Freisetzungen bei Teilzeitkräften nicht werten")]
  [ObservableProperty] public partial bool TeilzeitMinusIgnorieren { get; set; }

  [Description("Telefon")]
  public string Telefon { get; set; } = "";

  [Description("PLZ und Ort der Schule")]
  public string PLZOrt { get; set; } = "";
} // class LBVSettings
