/*
 * Immutable record of a start month, a month count and the start months to choose from; each must
 * be set in the object initializer.
 */
namespace ZALVOTRO.UntisTool.Modul.LBV.Models;

internal record LehrerMehrarbeitGridViewModelData
{
  public required Core.MonthYear StartMonat { get; init; }
  public required int AnzahlMonate { get; init; }
  public required ICollection<Core.MonthYear> StartMonatSource { get; init; }
} // record LehrerMehrarbeitGridViewModelData
