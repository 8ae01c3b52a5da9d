/*
 * Named setting whose typed value is read on first access; Loaded reports whether that read has
 * happened.
 */
using ZALVOTRO.Core;

namespace ZALVOTRO.Extensions.Settings;

public interface ISetting : INamedClass
{
    object? Value { get; }

    bool Loaded { get; }
}

public interface ISetting<out TSetting> : ISetting, INamedClass
{
    new TSetting? Value { get; }
}
