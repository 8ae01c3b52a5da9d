/*
 * Immutable record of nullable fields; SGLBereich is a byte, so it holds only 0 to 255.
 */
namespace ZALVOTRO.UntisTool.Models;

public record ZulKuArtItem(
    string? SF,
    string? FSP,
    string? BG,
    string? Kursart,
    string? Kurzart2,
    string? Bezeichnung,
    byte? SGLBereich,
    string? Flag,
    DateTime? Geaendert);
