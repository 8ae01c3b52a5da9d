namespace ZALVOTRO.UI.Windows.Controls;

/// <summary>
/// Specifies identifiers to indicate which type of button to display on a dialog box.
/// </summary>
public enum ContentDialogButton
{
    /// <summary>
    /// No button will be displayed.
    /// </summary>
    None,
    /// <summary>
    /// The button is the primary button in this dialog. Appears first.
    /// </summary>
    Primary,
    /// <summary>
    /// The button is the second button in this dialog. Appears second.
    /// </summary>
    Secondary,
    /// <summary>
    /// The button is the close button in this dialog. Appears third.
    /// </summary>
    Close,
}
