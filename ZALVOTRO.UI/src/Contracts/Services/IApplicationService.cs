/*
 * Shutdown and base-directory access, with a default helper that builds application file paths.
 */
using System.IO;

namespace ZALVOTRO.UI.Contracts.Services;
public interface IApplicationService {
    void Shutdown(int exitCode = 0);
    string GetBaseDirectory();

    /// <summary>
    /// The name is combined with the directory part of the base directory, so C:\App\ yields
    /// C:\App\x while C:\App yields C:\x.
    /// </summary>
    string GetApplicationFile(string fileName) {
        if(fileName is not null)
            return Path.Combine(Path.GetDirectoryName(GetBaseDirectory())!, fileName);
        else
            throw new ArgumentNullException(nameof(fileName));
    }
}
