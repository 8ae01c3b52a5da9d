namespace ZALVOTRO.ComponentModel.DataAnnotations;

/// <summary>
/// Gibt für eine Eigenschaft oder ein Feld den Schlüssel einer Nachschlageliste an.
/// <para>Der Wert der so gekennzeichneten Eigenschaft dient als Schlüssel zum Nachschlagen in der durch <see cref="Key"/> bezeichneten Liste.</para>
/// </summary>
[AttributeUsage(AttributeTargets.Property | AttributeTargets.Field, Inherited = false, AllowMultiple = false)]
public sealed class LookupKeyAttribute(string key) : Attribute
{
    /// <summary>
    /// Ruft den Schlüssel der Nachschlageliste ab.
    /// </summary>
    /// <value>Der Schlüssel der Nachschlageliste.</value>
    public string Key { get; } = key;
}
