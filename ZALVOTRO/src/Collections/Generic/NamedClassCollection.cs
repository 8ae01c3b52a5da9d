using System.Collections.ObjectModel;

namespace ZALVOTRO.Collections.Generic;

/// <summary>
/// Represents a collection of named items.
/// </summary>
public class NamedClassCollection<T>
    : KeyedCollection<string, T> where T : Core.INamedClass
{
    /// <summary>
    /// Gets the Name of item.
    /// </summary>
    protected override string GetKeyForItem(T item)
        => item.Name;
}
