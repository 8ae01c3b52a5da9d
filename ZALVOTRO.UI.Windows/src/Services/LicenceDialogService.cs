/*
 * Asks for a licence key by putting a new LicenceInputView in the OK/Cancel dialog, with the
 * licence object as its data context.
 */
using ZALVOTRO.Crypt;

using ZALVOTRO.UI.Contracts.Services;
using ZALVOTRO.UI.Windows.Views;

namespace ZALVOTRO.UI.Windows.Services;

public class LicenceDialogService(IOKCancelDialogService okCancelDialogService) : ILicenceDialogService
{
    private readonly IOKCancelDialogService _okCancelDialogService = okCancelDialogService;

    [Obsolete("Synchrone Dialoge sind unter WinUI nicht möglich. Bitte ExecuteAsync verwenden.")]
    public bool Execute(Licence licence)
    {
        var view = new LicenceInputView();

        // In OKCancelDialogService, false and true are canResize and topmost, so the dialog is
        // fixed-size and stays on top. True means OK was chosen.
        return _okCancelDialogService.Execute(view, licence, false, true, "Lizenzschlüssel eingeben");
    }

    public Task<bool> ExecuteAsync(Licence licence)
    {
        var view = new LicenceInputView();

        return _okCancelDialogService.ExecuteAsync(view, licence, false, true, "Lizenzschlüssel eingeben");
    }
}
