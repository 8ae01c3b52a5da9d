/*
 * Opens a window that shows the given URI under a title.
 */
namespace ZALVOTRO.UI.Contracts.Services;

public interface IWebWindowService {
    void Show(string title, Uri uri);
}
