/*
 * Shows a dialog for a view-model instance and returns a boolean result, with an optional title
 * and window flags.
 */
namespace ZALVOTRO.UI.Contracts.Services;
public interface IViewDialogService {
    Task<bool> ShowDialogAsync<TViewModel>(TViewModel viewModel, string? title = null, bool canResize = false, bool topmost = false)
        where TViewModel : class;
}
