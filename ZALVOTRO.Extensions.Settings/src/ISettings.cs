/*
 * Writes the values of settings already read back to storage.
 */
namespace ZALVOTRO.Extensions.Settings;

public interface ISettings
{
    void Save();
}
