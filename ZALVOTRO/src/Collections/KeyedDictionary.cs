namespace ZALVOTRO.Collections;

/// <summary>
/// <see cref="Dictionary{TKey, TValue}"/> mit einem Schlüssel <see cref="string"/>
/// </summary>
public class KeyedDictionary<T> : Dictionary<string, T>
{
    /// <summary>
    /// Initialisiert eine neue Instanz der <see cref="KeyedDictionary{T}"/>-Klasse.
    /// </summary>
    public KeyedDictionary() : base()
    {

    }

    /// <summary>
    /// Initialisiert eine neue Instanz der <see cref="KeyedDictionary{T}"/>-Klasse.
    /// </summary>
    public KeyedDictionary(IEnumerable<KeyValuePair<string, T>> collection)
        : base(collection)
    {

    }
}
