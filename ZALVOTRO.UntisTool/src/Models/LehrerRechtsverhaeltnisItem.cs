/*
 * Immutable record of nullable fields; Beginn is a DateTime, while Ende stays a string.
 */
namespace ZALVOTRO.UntisTool.Models;

public record LehrerRechtsverhaeltnisItem(
  int? ID,
  string? Kurztext,
  string? Langtext,
  DateTime? Beginn,
  string? Ende,
  int? Sort,
  DateTime? Geaendert);
