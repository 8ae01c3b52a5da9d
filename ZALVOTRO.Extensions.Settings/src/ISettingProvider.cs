/*
 * A source that loads a JSON tree and, unless read-only, saves one.
 */
using System.Text.Json.Nodes;

namespace ZALVOTRO.Extensions.Settings;

public interface ISettingProvider
{
    bool IsReadOnly { get; }
    JsonNode? Load();
    void Save(JsonNode node);
}
