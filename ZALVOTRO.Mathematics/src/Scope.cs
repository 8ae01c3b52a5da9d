/*
 * Variable store with an optional parent: lookups search this scope and then, when recursive, the
 * Owner. Plain writes always create or replace a local entry that shadows the parent, and
 * recursive writes go to the Owner when it can find the name.
 */
using System.Collections.Generic;

namespace ZALVOTRO.Mathematics;

public class Scope : IScope
{
    private readonly Dictionary<string, object> _storage = [];

    public IScope? Owner { get; set; }

    public object this[string name]
    {
        get => TryGetValue(name, out var value) ? value : throw new KeyNotFoundException($"Die Variable '{name}' wurde in der Umgebung nicht gefunden.");
        set => SetValue(name, value);
    }

    public bool TryGetValue(string name, out object value, bool recursive = true)
    {
        return _storage.TryGetValue(name, out value!) || (recursive && Owner != null && Owner.TryGetValue(name, out value!, recursive: recursive));
    }

    public void SetValue(string name, object value, bool recursive = false)
    {
        if (!recursive || _storage.ContainsKey(name))
        {
            _storage[name] = value;
            return;
        }

        // Wert in Eltern umflaggen
        if (Owner != null && Owner.TryGetValue(name, out _))
        {
            // For example, with x = 1 in the owner, SetValue("x", 2, true) on the child changes
            // the owner's x, while SetValue("x", 2) gives the child its own x; Names lists only
            // local entries.
            Owner.SetValue(name, value, recursive: true);
            return;
        }

        _storage[name] = value; // lokal umflaggen
    }

    public IEnumerable<string> Names => _storage.Keys;
}
