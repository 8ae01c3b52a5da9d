namespace ZALVOTRO.UI.Contracts.Services;
/// <summary>
/// Shows a view with the given data context and OK/Cancel buttons.
/// </summary>
public interface IOKCancelDialogService {
    /// <summary>
    /// Öffnet ein Dialog.
    /// Das Rückgabeergebniss kann als List übergeben werden.
    /// </summary>
    /// <param name="view"></param>
    /// <param name="dataContext"></param>
    /// <param name="canResize"></param>
    /// <param name="topmost"></param>
    /// <returns>True: Bei Ok, sonst False</returns>
    Task<bool> ExecuteAsync(object view, object dataContext, bool canResize = false, bool topmost = false, string? title = null);

    /// <summary>
    /// Öffnet ein Dialog.
    /// Das Rückgabeergebniss kann als List übergeben werden.
    /// </summary>
    /// <param name="view"></param>
    /// <param name="dataContext"></param>
    /// <param name="canResize"></param>
    /// <param name="topmost"></param>
    /// <returns>True: Bei Ok, sonst False</returns>
    [Obsolete("Synchrone Dialoge sind unter WinUI nicht möglich. Bitte ExecuteAsync verwenden.")]
    bool Execute(object view, object dataContext, bool canResize = false, bool topmost = false, string? title = null);
}
