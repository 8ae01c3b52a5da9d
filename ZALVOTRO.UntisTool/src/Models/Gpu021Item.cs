/*
 * Immutable lookup entry holding a name, long name and description.
 */
namespace ZALVOTRO.UntisTool.Models;

public record Gpu021Item(string Name, string Langname, string Beschreibung);
