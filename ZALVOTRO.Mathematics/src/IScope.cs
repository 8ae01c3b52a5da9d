using System.Collections.Generic;

namespace ZALVOTRO.Mathematics;

/// <summary>
/// Named values of an evaluation; lookups can fall back to the owning scope.
/// </summary>
public interface IScope
{
    IScope? Owner { get; }

    object this[string name] { get; set; }

    bool TryGetValue(string name, out object value, bool recursive = true);

    void SetValue(string name, object value, bool recursive = false);

    /// <summary>
    /// Names held by this scope itself, without those of its owner.
    /// </summary>
    IEnumerable<string> Names { get; }
}
