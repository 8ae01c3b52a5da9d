namespace ZALVOTRO.Collections;
using ZALVOTRO.ComponentModel.MVVM;
using System.Collections;

/// <summary>
/// Bietet dynamischen und schreibgeschützten Zugang auf öffentlich bereitgestellte Schlüssellisten an.
/// </summary>
[Obsolete("Diese Klasse ist überflüssig, da LookupRepository alle Schlüssellisten enthält.")]
public class KeyTabs : LookupRepository
{
#pragma warning disable CS0109
    /// <summary>
    /// Ruft den Schlüssellisten-Register ab.
    /// </summary>
    public new Dictionary<string, IDictionary> Dictionaries => base.Dictionaries;
#pragma warning restore CS0109

    /// <summary>
    /// Ruft den statischen Schlüssellisten-Register ab.
    /// </summary>
    public static KeyTabs Instance { get; } = new();

    /// <summary>
    /// Initialisiert eine neue Instanz der <see cref="KeyTabs"/>-Klasse.
    /// </summary>
    public KeyTabs()
    {

    }
}
