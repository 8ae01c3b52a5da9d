/*
 * Checks the JSON Merge extension. It changes the target node in place, merges objects key by key
 * at every depth and lets source values win, including an explicit null. Arrays are handled
 * according to ArrayOptions, and a value of a different kind replaces the old one. Source nodes
 * are copied, not moved.
 */
using System.Text.Json.Nodes;
using ZALVOTRO.Text.Json;

namespace ZALVOTRO.Tests.Core;

public class JsonMergeTests
{
    [Fact]
    public void Merge_CombinesObjectsInDepth()
    {
        var node = JsonNode.Parse("""{"a":{"x":1,"y":2},"b":1,"c":{"k":1}}""")!;
        var source = JsonNode.Parse("""{"a":{"y":3,"z":{"q":4}},"c":null,"d":5}""")!;

        var result = node.Merge(source, new JsonMergeOptions());

        // Merge returns the same node it changed.
        Assert.Same(node, result);
        // Step by step: a.x stays, a.y goes from 2 to 3, a.z is added, b is untouched, the object
        // in c is replaced by null, and d is added.
        Assert.True(JsonNode.DeepEquals(
            JsonNode.Parse("""{"a":{"x":1,"y":3,"z":{"q":4}},"b":1,"c":null,"d":5}"""), result));
    }

    /// <summary>
    /// Null acts like Replace. Merge appends [2,3] to [1,2] and keeps the repeated 2;
    /// MergeNoDuplicates drops it.
    /// </summary>
    [Theory]
    [InlineData(null, "[2,3]")]
    [InlineData(JsonMergeArrayOptions.Replace, "[2,3]")]
    [InlineData(JsonMergeArrayOptions.Merge, "[1,2,2,3]")]
    [InlineData(JsonMergeArrayOptions.MergeNoDuplicates, "[1,2,3]")]
    public void Merge_HandlesArraysPerOption(JsonMergeArrayOptions? arrayOptions, string expected)
    {
        var node = JsonNode.Parse("""{"list":[1,2]}""")!;
        var source = JsonNode.Parse("""{"list":[2,3]}""")!;

        var result = node.Merge(source, new JsonMergeOptions { ArrayOptions = arrayOptions });

        Assert.True(JsonNode.DeepEquals(JsonNode.Parse(expected), result["list"]), result.ToJsonString());
    }

    [Fact]
    public void Merge_DifferentKindsTakeTheSourceValue()
    {
        var node = JsonNode.Parse("""{"a":{"x":1},"b":[1]}""")!;

        node.Merge(JsonNode.Parse("""{"a":5,"b":{"y":2}}""")!);

        Assert.True(JsonNode.DeepEquals(JsonNode.Parse("""{"a":5,"b":{"y":2}}"""), node));
        // When the target itself is replaced, the result is the source value, not the node Merge
        // was called on, so callers must use the return value.
        Assert.True(JsonNode.DeepEquals(JsonValue.Create(7), JsonNode.Parse("""{"a":1}""")!.Merge(JsonValue.Create(7))));
    }

    [Fact]
    public void Merge_ClonesSourceNodes()
    {
        const string text = """{"a":{"x":1},"l":[{"k":1}]}""";
        var source = JsonNode.Parse(text)!;

        // Every node of source already has a parent; attaching one without cloning would throw.
        var merged = JsonNode.Parse("""{"l":[]}""")!.Merge(source, new JsonMergeOptions { ArrayOptions = JsonMergeArrayOptions.Merge });
        // Editing the merged tree must leave the source unchanged, which holds only if nested
        // objects and array items were copied.
        merged["a"]!["x"] = 2;
        merged["l"]![0]!["k"] = 2;

        Assert.True(JsonNode.DeepEquals(JsonNode.Parse(text), source));
    }
}
