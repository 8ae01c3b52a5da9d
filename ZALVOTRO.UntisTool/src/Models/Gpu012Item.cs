/*
 * Immutable lookup entry holding a name, long name, Kennzeichen and Statistikkennzeichen.
 */
namespace ZALVOTRO.UntisTool.Models;

public record Gpu012Item(string Name, string Langname, string Kennzeichen, string Statistikkennzeichen);
