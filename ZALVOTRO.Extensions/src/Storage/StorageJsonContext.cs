using System.Collections.Generic;
using System.Text.Json;
using System.Text.Json.Serialization;

namespace ZALVOTRO.Extensions.Storage;

[JsonSerializable(typeof(Dictionary<string, JsonElement>))]
[JsonSerializable(typeof(Dictionary<string, object>))]
[JsonSerializable(typeof(JsonElement))]
internal sealed partial class StorageJsonContext : JsonSerializerContext;
