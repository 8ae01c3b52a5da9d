using System.Windows;
using System.Windows.Input;

namespace ZALVOTRO.UI.Windows.Controls;

/// <summary>
/// Dialogfenster, das seinen <see cref="ContentControl.Content"/> über einer Zeile von bis zu drei
/// Buttons zeigt. Ein Button mit leerem Text wird ausgeblendet.
/// </summary>
public partial class ContentDialog : Window
{
    /// <summary>
    /// <see cref="DependencyProperty"/> backing the PrimaryButtonText property.
    /// </summary>
    public static readonly DependencyProperty PrimaryButtonTextProperty =
        DependencyProperty.Register(nameof(PrimaryButtonText), typeof(string), typeof(ContentDialog),
        new PropertyMetadata(string.Empty));

    /// <summary>
    /// <see cref="DependencyProperty"/> backing the SecondaryButtonText property.
    /// </summary>
    public static readonly DependencyProperty SecondaryButtonTextProperty =
        DependencyProperty.Register(nameof(SecondaryButtonText), typeof(string), typeof(ContentDialog),
        new PropertyMetadata(string.Empty));

    /// <summary>
    /// <see cref="DependencyProperty"/> backing the CloseButtonText property.
    /// </summary>
    public static readonly DependencyProperty CloseButtonTextProperty =
        DependencyProperty.Register(nameof(CloseButtonText), typeof(string), typeof(ContentDialog),
        new PropertyMetadata(string.Empty));

    /// <summary>
    /// <see cref="DependencyProperty"/> backing the DefaultButton property.
    /// </summary>
    public static readonly DependencyProperty DefaultButtonProperty =
        DependencyProperty.Register(nameof(DefaultButton), typeof(ContentDialogButton), typeof(ContentDialog),
        new PropertyMetadata(ContentDialogButton.None));

    /// <summary>
    /// Ruft den Text des ersten Buttons ab oder legt ihn fest.
    /// </summary>
    public string PrimaryButtonText
    {
        get => (string)GetValue(PrimaryButtonTextProperty);
        set => SetValue(PrimaryButtonTextProperty, value);
    }

    /// <summary>
    /// Ruft den Text des zweiten Buttons ab oder legt ihn fest.
    /// </summary>
    public string SecondaryButtonText
    {
        get => (string)GetValue(SecondaryButtonTextProperty);
        set => SetValue(SecondaryButtonTextProperty, value);
    }

    /// <summary>
    /// Ruft den Text des Schließen-Buttons ab oder legt ihn fest.
    /// </summary>
    public string CloseButtonText
    {
        get => (string)GetValue(CloseButtonTextProperty);
        set => SetValue(CloseButtonTextProperty, value);
    }

    /// <summary>
    /// Ruft den Button ab, der mit der Eingabetaste ausgelöst wird, oder legt ihn fest.
    /// </summary>
    public ContentDialogButton DefaultButton
    {
        get => (ContentDialogButton)GetValue(DefaultButtonProperty);
        set => SetValue(DefaultButtonProperty, value);
    }

    /// <summary>
    /// Liefert den geklickten Button; <see cref="ContentDialogResult.None"/>, wenn der Dialog ohne
    /// ersten oder zweiten Button geschlossen wurde.
    /// </summary>
    public ContentDialogResult Result { get; private set; }

    /// <summary>
    /// Erstellt eine neue Instanz.
    /// </summary>
    public ContentDialog()
    {
        InitializeComponent();
        // WPF makes the first window of the application its MainWindow. A dialog shown before the
        // main window must not keep that role, so Owner = MainWindow stays null for it and the real
        // main window takes the role once it is created.
        if (Application.Current is { } application && application.CheckAccess() && application.MainWindow == this)
            application.MainWindow = null;
    }

    /// <summary>
    /// Zeigt den Dialog modal an und liefert den geklickten Button, sobald er geschlossen ist.
    /// </summary>
    public Task<ContentDialogResult> ShowAsync()
    {
        ShowDialog();
        return Task.FromResult(Result);
    }

    /// <inheritdoc/>
    protected override void OnKeyDown(KeyEventArgs e)
    {
        base.OnKeyDown(e);
        // Escape closes like the close button and leaves the result at None.
        if (!e.Handled && e.Key == Key.Escape)
        {
            e.Handled = true;
            Close();
        }
    }

    private void PrimaryButtonClick(object sender, RoutedEventArgs e)
    {
        Result = ContentDialogResult.Primary;
        Close();
    }

    private void SecondaryButtonClick(object sender, RoutedEventArgs e)
    {
        Result = ContentDialogResult.Secondary;
        Close();
    }

    private void CloseButtonClick(object sender, RoutedEventArgs e)
    {
        Close();
    }
}
