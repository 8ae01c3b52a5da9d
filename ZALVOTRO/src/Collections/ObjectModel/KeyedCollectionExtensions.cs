using System.Collections.ObjectModel;

namespace ZALVOTRO.Collections.ObjectModel;

/// <summary>
/// GetOrAdd helpers for KeyedCollection, modelled on the concurrent dictionary pattern but not
/// thread safe.
/// </summary>
public static class KeyedCollectionExtensions
{
    #region KeyedCollection<TKey,TItem> extensions /////////////////////
    #region GetOrAdd, AddOrUpdate //////////////////////////////////////
    /// <summary>
    /// Determines whether the collection contains an element with the specified key, else add the new element to the collection made up by the specified arguments.
    /// </summary>
    public static TValue GetOrAdd<TKey, TValue>(this KeyedCollection<TKey, TValue> keyedCollection, TKey key, TValue value)
    {
        ArgumentNullException.ThrowIfNull(keyedCollection);
        // The key argument is only used for lookup. The added value must itself produce the same
        // key through GetKeyForItem, otherwise later lookups miss it.
        if (!keyedCollection.TryGetValue(key, out var result))
        {
            keyedCollection.Add(value);
            result = value;
        }
        return result;
    }
    /// <summary>
    /// Determines whether the collection contains an element with the specified key, else add the new element to the collection made up by the specified arguments.
    /// </summary>
    public static TValue GetOrAdd<TKey, TValue>(this KeyedCollection<TKey, TValue> keyedCollection, TKey key, Func<TKey, TValue> valueFactory)
    {
        ArgumentNullException.ThrowIfNull(keyedCollection);
        ArgumentNullException.ThrowIfNull(valueFactory);
        if (!keyedCollection.TryGetValue(key, out var result))
        {
            // The factory runs only when the key is absent. If it returns an item whose key is
            // already present, Add throws.
            result = valueFactory(key);
            keyedCollection.Add(result);
        }
        return result;
    }
    /// <summary>
    /// Determines whether the collection contains an element with the specified key, else add the new element to the collection made up by the specified arguments.
    /// </summary>
    public static TValue GetOrAdd<TKey, TValue, TArg>(this KeyedCollection<TKey, TValue> keyedCollection, TKey key, Func<TKey, TArg, TValue> valueFactory, TArg factoryArgument)
    {
        ArgumentNullException.ThrowIfNull(keyedCollection);
        ArgumentNullException.ThrowIfNull(valueFactory);
        if (!keyedCollection.TryGetValue(key, out var result))
        {
            // The factory argument lets callers pass state without a capturing closure.
            result = valueFactory(key, factoryArgument);
            keyedCollection.Add(result);
        }
        return result;
    }
    #endregion
    #endregion
}
