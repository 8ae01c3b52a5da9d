namespace ZALVOTRO.Collections;

/// <summary>
/// Simple container with key only.
/// </summary>
/// <typeparam name="TKey">Key type.</typeparam>
public interface IKeyed<out TKey>
{
    /// <summary>
    /// Returns key.
    /// </summary>
    TKey Key { get; }
}
