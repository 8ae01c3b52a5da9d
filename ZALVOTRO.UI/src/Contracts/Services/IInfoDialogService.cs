/*
 * Shows an info dialog either synchronously or as an awaitable task.
 */
namespace ZALVOTRO.UI.Contracts.Services;
public interface IInfoDialogService {

    void ShowDialog();
    Task ShowDialogAsync();
}
