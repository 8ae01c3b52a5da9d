/*
 * Immutable record with value equality in which every field is nullable, so any value may be
 * absent.
 */
namespace ZALVOTRO.UntisTool.Models;


public record ZulJahrgaengeItem(
  int? ID,
  string? Schulform,
  string? Flag,
  string? SNR,
  string? FSP,
  string? Jahrgang,
  int? KZ_Bereich,
  string? Beschreibung,
  DateTime? Geaendert);
