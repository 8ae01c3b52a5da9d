namespace ZALVOTRO.UI.Windows.Controls;

/// <summary>
/// Identifies which button in a Dialog was clicked.
/// </summary>
public enum ContentDialogResult
{
    /// <summary>
    /// None of the buttons were clicked. This is the result value if the dialog is dismissed via Escape key.
    /// </summary>
    None,
    /// <summary>
    /// The primary button was clicked.
    /// </summary>
    Primary,
    /// <summary>
    /// The secondary button was clicked.
    /// </summary>
    Secondary
}
