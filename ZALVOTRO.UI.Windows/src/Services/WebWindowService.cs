/*
 * Opens a new non-modal WebWindow on every call, navigated to the given address, and returns
 * without waiting.
 */
using ZALVOTRO.UI.Contracts.Services;

namespace ZALVOTRO.UI.Windows.Services;

public sealed class WebWindowService : IWebWindowService
{
    public void Show(string title, Uri uri)
    {
        WebWindow windows = new WebWindow
        {
            Title = title
        };
        windows.Navigate(uri);
        windows.Show();
    }
}
