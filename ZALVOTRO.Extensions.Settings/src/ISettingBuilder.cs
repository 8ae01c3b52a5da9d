/*
 * Collects providers in order and builds the shared settings from them.
 */
namespace ZALVOTRO.Extensions.Settings;

public interface ISettingBuilder
{
    IList<ISettingProvider> Sources { get; }
    ISettingBuilder Add(ISettingProvider source);
    ISettings Build();
}
