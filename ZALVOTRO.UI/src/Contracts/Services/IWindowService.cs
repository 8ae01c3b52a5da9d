/*
 * Opens a window for a view-model type, with an optional setup callback and a force-new flag.
 */
namespace ZALVOTRO.UI.Contracts.Services;
public interface IWindowService {
    void ShowWindow<TViewModel>(Action<TViewModel>? setup = null, bool forceNew = false) where TViewModel : class;
}
