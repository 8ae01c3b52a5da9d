/*
 * Immutable record with value equality that holds two optional texts, a DateOnly range and an
 * optional flag.
 */
using ZALVOTRO.Core;

namespace ZALVOTRO.UntisTool.Models;

public record Gpu018Item(
  string? Name,
  string? Langname,
  Range<DateOnly> Date,
  bool? IsFeiertag);
