/*
 * Types provide static per-use-case lists of property names to include.
 */
namespace ZALVOTRO.Text.Json;

public interface IJsonInclusionPolicy
{
    static abstract string[] GetIncludedProperties(string useCase);
}
