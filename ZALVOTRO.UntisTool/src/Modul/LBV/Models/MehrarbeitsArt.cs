/*
 * Three enums for the LBV module: result categories, kinds of Mehrarbeit and rounding modes. Their
 * Display names serve as UI labels.
 */
using System.ComponentModel.DataAnnotations;

namespace ZALVOTRO.UntisTool.Modul.LBV.Models;

public enum LBVErgebnis
{
    Hinweise,
    Abrechnung,
    UnterBagatellgrenze,
    KeineMehrarbeit
}

public enum MehrarbeitsArt
{
    /// <summary>
    /// An empty display name makes neutral appear blank.
    /// </summary>
    [Display(Name = "")]
    neutral,
    [Display(Name = "Teilzeit Positiv")]
    TeilzeitPositiv,
    [Display(Name = "Teilzeit Negativ")]
    TeilzeitNegativ,
    [Display(Name = "Verrechnet")]
    Verrechnet,
    [Display(Name = "Vollzeit Positiv")]
    VollzeitPositiv,
    [Display(Name = "Vollzeit Negativ")]
    VollzeitNegativ,
}

public enum RoundingMode
{
    [Display(Name = "Exakt (nicht runden)")]
    None,
    [Display(Name = "Kaufmännisch")]
    Commercial,
    [Display(Name = "Immer aufrunden")]
    Ceiling,
    [Display(Name = "Immer abrunden")]
    Floor
}
