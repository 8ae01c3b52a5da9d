/*
 * Contract for dictionaries stored and fetched by name, with typed and untyped getters; the Try
 * forms return a non-null dictionary whenever they return true.
 */
using System.Collections;
using System.Diagnostics.CodeAnalysis;

namespace ZALVOTRO.ComponentModel.MVVM.Services;

public interface ILookupRepository
{
    void AddDictionary<TKey, TValue>(string name, IEnumerable<KeyValuePair<TKey, TValue>> collection);
    IDictionary<TKey, TValue> GetDictionary<TKey, TValue>(string name);
    IDictionary GetDictionary(string name);
    bool TryGetDictionary<TKey, TValue>(string name, [NotNullWhen(true)] out IDictionary<TKey, TValue>? dictionary);
    bool TryGetDictionary(string name, [NotNullWhen(true)] out IDictionary? dictionary);
}
