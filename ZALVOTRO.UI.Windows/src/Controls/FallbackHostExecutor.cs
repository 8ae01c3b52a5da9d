using System.Windows;

namespace ZALVOTRO.UI.Windows.Controls;

/// <summary>
/// Zeigt einen Inhalt in einem eigenen OK/Abbruch-Dialogfenster an.
/// </summary>
public static class FallbackHostExecutor
{
    /// <summary>
    /// Zeigt <paramref name="content"/> modal mit den Buttons „OK“ und „Abbruch“ an.
    /// </summary>
    /// <param name="title">Fenstertitel.</param>
    /// <param name="content">Anzuzeigender Inhalt.</param>
    /// <returns><see cref="ContentDialogResult.Primary"/> bei OK, sonst <see cref="ContentDialogResult.None"/>.</returns>
    public static Task<ContentDialogResult> ExecuteAsync(string title, object content)
    {
        var dialog = new ContentDialog
        {
            Title = title,
            Content = content,
            PrimaryButtonText = "OK",
            CloseButtonText = "Abbruch",
            DefaultButton = ContentDialogButton.Primary,
            Owner = Application.Current?.MainWindow,
        };
        return dialog.ShowAsync();
    }
}
