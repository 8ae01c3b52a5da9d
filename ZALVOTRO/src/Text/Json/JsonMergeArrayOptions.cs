namespace ZALVOTRO.Text.Json;

/// <summary>
/// Defines how array is merged with existing array.
/// </summary>
public enum JsonMergeArrayOptions
{
    /// <summary>
    /// Default. New array is merged with duplicated with existing array.
    /// </summary>
    Merge,
    /// <summary>
    /// New array is merged with no duplicated with existing array.
    /// </summary>
    MergeNoDuplicates,
    /// <summary>
    /// New array replaces existing array.
    /// </summary>
    Replace
}
