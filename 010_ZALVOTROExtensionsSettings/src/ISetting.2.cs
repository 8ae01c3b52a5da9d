using ZALVOTRO.Core;

namespace ZALVOTRO.Extensions.Settings;

/// <summary>
/// A typed view of a setting. Value may be null.
/// </summary>
public interface ISetting<out TSetting> : ISetting, INamedClass
{
    new TSetting? Value { get; }
}
