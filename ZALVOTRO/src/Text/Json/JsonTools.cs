using System.Text.Json;

namespace ZALVOTRO.Text.Json;

/// <summary>
/// Provides helpful tools for JSON serialization.
/// </summary>
public static class JsonTools
{
    /// <summary>
    /// Creates a deep copy of a specified value by serializing and then deserializing it.
    /// </summary>
    /// <typeparam name="T">The type of the value to clone. Must be serializable by the JSON serializer.</typeparam>
    /// <param name="source">The value to clone. Can be <see langword="null"/>.</param>
    /// <returns>A new instance of type <typeparamref name="T"/> that is a deep copy of <paramref name="source"/>, or <see
    /// langword="null"/> if <paramref name="source"/> is <see langword="null"/>.</returns>
    public static T? Clone<T>(T? source)
    {
        // A null source becomes the JSON literal null and comes back as null. Only what the
        // default serializer options write survives; a property with no public setter comes back
        // at its default.
        var json = JsonSerializer.Serialize(source);
        return JsonSerializer.Deserialize<T>(json);
    }

    /// <summary>
    /// Converts an instance of the source type to an instance of the target type using JSON 
    /// serialization and deserialization.
    /// </summary>
    /// <typeparam name="TFrom">The type of the source object to convert from.</typeparam>
    /// <typeparam name="TTo">The type of the object to convert to.</typeparam>
    /// <param name="source">The source object to be converted. Can be <see langword="null"/>.</param>
    /// <returns>An instance of type <typeparamref name="TTo"/> created from the <paramref name="source"/> object, or <see
    /// langword="null"/> if <paramref name="source"/> is <see langword="null"/>.</returns>
    public static TTo? CloneTo<TFrom, TTo>(TFrom? source)
    {
        // Properties are matched by JSON name, so members of TTo with no counterpart in TFrom keep
        // their defaults and source members unknown to TTo are dropped.
        var json = JsonSerializer.Serialize(source);
        return JsonSerializer.Deserialize<TTo>(json);
    }
}
