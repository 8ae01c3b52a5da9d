/*
 * Contract for reacting to a changed Licence and opening settings at a given option path.
 */
using ZALVOTRO.Crypt;

namespace ZALVOTRO.UntisTool.Contracts.Services;

public interface ISettingsService
{
    void LicenceChanged(Licence licence);
    void OpenSettings(string optionPath);
}
