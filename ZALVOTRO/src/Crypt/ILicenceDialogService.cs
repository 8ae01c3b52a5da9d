/*
 * Shows a licence dialog that returns a bool; the synchronous form is obsolete.
 */
namespace ZALVOTRO.Crypt;

public interface ILicenceDialogService
{
    [Obsolete("Synchrone Dialoge sind unter WinUI nicht möglich. Bitte ExecuteAsync verwenden.")]
    bool Execute(Licence licence);
    Task<bool> ExecuteAsync(Licence licence);
}
