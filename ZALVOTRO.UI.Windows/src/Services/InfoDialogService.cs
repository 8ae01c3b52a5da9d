/*
 * Shows the modal info window built from the injected application info, creating a new InfoDialog
 * on every call.
 */
using ZALVOTRO.UI.Contracts.Services;
using ZALVOTRO.UI.Windows.Views;

using ZALVOTRO.Contracts.ComponentModel.MVVM.Services;

namespace ZALVOTRO.UI.Windows.Services;

public class InfoDialogService(IApplicationInfoService service) : IInfoDialogService
{
    private readonly IApplicationInfoService _applicationInfo = service;

    public void ShowDialog()
    {
        var dialog = new InfoDialog(_applicationInfo);
        dialog.ShowDialog();
    }

    public Task ShowDialogAsync()
    {
        // Blocks until the dialog closes, then returns an already completed task.
        ShowDialog();
        return Task.CompletedTask;
    }
}
