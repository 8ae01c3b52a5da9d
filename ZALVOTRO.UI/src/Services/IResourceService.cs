/*
 * Looks up strings by key, optionally with formatting arguments.
 */
namespace ZALVOTRO.UI.Services;
public interface IResourceService {
    string GetString(string key);

    string GetString(string key, params object[] args);
}
