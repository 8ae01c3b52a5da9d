using ZALVOTRO.Core;

namespace ZALVOTRO.Extensions.Settings;

/// <summary>
/// A named setting whose value is exposed untyped, for enumeration and saving.
/// </summary>
public interface ISetting : INamedClass
{
    object? Value { get; }

    bool Loaded { get; }
}
