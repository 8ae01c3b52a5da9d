/*
 * Describes one dated entry with its value, kind, subject, classes, reason and text. Public
 * properties carry display annotations for formatting, alignment and read-only state. Internal
 * properties hold further values and flags, such as the separate Entfall, Freisetzung, Vertretung
 * and Unterricht values. Several public properties are computed from others on every read.
 */
using ZALVOTRO.ComponentModel;
using ZALVOTRO.ComponentModel.DataAnnotations;
using ZALVOTRO.Core;
using ZALVOTRO.School;
using ZALVOTRO.School.Untis;

using System.ComponentModel;
using System.ComponentModel.DataAnnotations;
using System.Diagnostics;

namespace ZALVOTRO.UntisTool.Modul.LBV.Models;

/// <summary>
/// The debugger shows the ToString result without surrounding quotes.
/// </summary>
[DebuggerDisplay($"{{{nameof(ToString)}(),nq}}")]
public sealed class Mehrarbeit
{
  [Display(ShortName = "KW")]
  [DisplayFormat(DataFormatString = "D02")]
  public int CalendarWeek => Datum.WeekOfYear;

  [Display(AutoGenerateField = true)]
  [DisplayFormat(DataFormatString = "d.M")]
  [ReadOnly(true)]
  public DateOnly Datum { get; init; }

  [Display(Name = "Stunde")]
  [ReadOnly(true)]
  public string DisplayStunde => $"{Datum:ddd}{(Stunde != null ? "/" + Stunde : "")}";

  [DisplayFormat(DataFormatString = "N2")]
  [Align(TextAlignment.Right)]
  [ReadOnly(true)]
  public double Wert { get; set; }

  [Display(AutoGenerateField = false)] public string Source { get; set; }

  [ReadOnly(true)] public MehrarbeitsArt Zählart { get; set; }

  /// <summary>
  /// Gives the same value as Zählart under an ASCII-only name and is kept out of generated fields.
  /// </summary>
  [Display(AutoGenerateField = false)] public MehrarbeitsArt Zaehlart => Zählart;

  [DisplayFormat(DataFormatString = "L")]
  [ReadOnly(true)]
  public Fach Fach { get; set; }

  [Display(Name = "Klasse(n)")]
  public string DisplayKlassen => Klassen != null ? string.Join(", ", Klassen) : null;

  [ReadOnly(true)]
  [Align(TextAlignment.Center)]
  public string Art { get; set; } = "";

  [ReadOnly(true)]
  public string Grund { get; set; } = "(unbekannter Grund)";
  [ReadOnly(true)]
  public string Text { get; set; }

  /// <summary>
  /// Of these internal members, only Stunde is read inside this class, through DisplayStunde.
  /// </summary>
  internal double Verrechnungswert { get; set; }
  internal int? Stunde { get; init; }
  internal DateAndHour Position { get; init; }
  internal IReadOnlyCollection<Klasse> Klassen { get; set; }
  internal bool IsBetreuung { get; set; }
  internal bool IsBereitschaftEntfallen { get; set; }
  internal bool IsEntfallNichtZählen { get; set; }
  internal double WertEntfall { get; set; }
  internal bool IsFreisetzungNichtZählen { get; set; }
  internal double WertFreisetzungen { get; set; }
  internal bool IsVertretungenNichtZählen { get; set; }
  internal double WertVertretung { get; set; }
  internal double WertUnterricht { get; set; }
  internal bool IsBereitschaftGenutzt { get; set; }
  internal bool IsStattVertretung { get; set; }
  internal bool IsGrundLangfristig { get; set; }

  public override string ToString()
  {
    return $"{DisplayStunde} {Art} {Wert}";
  }
} // class Mehrarbeit
