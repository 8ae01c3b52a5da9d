/*
 * Lazily reads its value by name from Settings.Default on first access, using double-checked
 * locking so that concurrent readers load it only once.
 */
using System.Diagnostics.CodeAnalysis;
using ZALVOTRO.Core;

namespace ZALVOTRO.Extensions.Settings;

internal class Setting<TSetting>(string name) : ISetting<TSetting>, ISetting
{
    private readonly object _lock = new();
    [MaybeNull]
    private TSetting _value;

    public bool Loaded { get; private set; }

    public TSetting? Value
    {
        get
        {
            if (!Loaded)
            {
                lock (_lock)
                {
                    if (!Loaded)
                    {
                        // The value stays cached, so a later Settings.Load does not refresh it,
                        // and a read before loading gets a new default instance.
                        _value = Settings.Default.GetSettingValue<TSetting>(Name);
                        Loaded = true;
                    }
                }
            }

            return _value;
        }
    }

    public string Name { get; } = name;

    object? ISetting.Value => Value;
}
