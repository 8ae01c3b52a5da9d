using System.Collections;
using System.Diagnostics.CodeAnalysis;
using ZALVOTRO.ComponentModel.MVVM.Services;

namespace ZALVOTRO.ComponentModel.MVVM;

/// <summary>
/// Register benannter Schlüssellisten (z. B. für Auswahlspalten).
/// </summary>
public class LookupRepository : ILookupRepository
{
    /// <summary>
    /// Schlüssellisten nach Namen; jede Liste ist ein <see cref="Dictionary{TKey, TValue}"/>.
    /// </summary>
    protected Dictionary<string, IDictionary> Dictionaries { get; } = [];

    /// <summary>
    /// Legt eine Kopie der Einträge unter dem Namen ab; ein vorhandener Eintrag gleichen Namens wird ersetzt.
    /// </summary>
    public void AddDictionary<TKey, TValue>(string name, IEnumerable<KeyValuePair<TKey, TValue>> collection)
    {
        ArgumentNullException.ThrowIfNull(name);
        ArgumentNullException.ThrowIfNull(collection);

        Dictionaries[name] = new Dictionary<TKey, TValue>(collection);
    }

    /// <summary>
    /// Liefert die abgelegte Instanz selbst, Änderungen daran sind für alle Nutzer sichtbar.
    /// </summary>
    /// <exception cref="KeyNotFoundException">Kein Eintrag unter dem Namen.</exception>
    /// <exception cref="InvalidCastException">Der Eintrag hat andere Schlüssel- oder Werttypen.</exception>
    public IDictionary<TKey, TValue> GetDictionary<TKey, TValue>(string name) =>
        (IDictionary<TKey, TValue>)Dictionaries[name];

    /// <inheritdoc cref="GetDictionary{TKey, TValue}(string)"/>
    public IDictionary GetDictionary(string name) => Dictionaries[name];

    /// <summary>
    /// Falsch, wenn unter dem Namen nichts liegt oder die Typen nicht passen.
    /// </summary>
    public bool TryGetDictionary<TKey, TValue>(string name, [NotNullWhen(true)] out IDictionary<TKey, TValue>? dictionary)
    {
        dictionary = Dictionaries.GetValueOrDefault(name) as IDictionary<TKey, TValue>;
        return dictionary is not null;
    }

    public bool TryGetDictionary(string name, [NotNullWhen(true)] out IDictionary? dictionary) =>
        Dictionaries.TryGetValue(name, out dictionary);
}
