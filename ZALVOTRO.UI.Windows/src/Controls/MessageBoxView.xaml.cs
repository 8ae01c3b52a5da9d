using System.Windows;
using System.Windows.Controls;
using Media = System.Windows.Media;

namespace ZALVOTRO.UI.Windows.Controls;

/// <summary>
/// Interaktionslogik für MessageBoxView.xaml
/// </summary>
public partial class MessageBoxView : UserControl
{
    /// <summary>
    /// <see cref="DependencyProperty"/> backing the Message property.
    /// </summary>
    public static readonly DependencyProperty MessageProperty =
        DependencyProperty.Register(nameof(Message), typeof(string), typeof(MessageBoxView),
        new PropertyMetadata(string.Empty));

    /// <summary>
    /// <see cref="DependencyProperty"/> backing the IconText property.
    /// </summary>
    public static readonly DependencyProperty IconTextProperty =
        DependencyProperty.Register(nameof(IconText), typeof(string), typeof(MessageBoxView),
        new PropertyMetadata(string.Empty));

    /// <summary>
    /// <see cref="DependencyProperty"/> backing the IconBrush property.
    /// </summary>
    public static readonly DependencyProperty IconBrushProperty =
        DependencyProperty.Register(nameof(IconBrush), typeof(Media::Brush), typeof(MessageBoxView),
        new PropertyMetadata(Media::Brushes.DodgerBlue));

    /// <summary>
    /// Gets or sets the dialog message.
    /// </summary>
    public string Message
    {
        get => (string)GetValue(MessageProperty);
        set => SetValue(MessageProperty, value);
    }

    /// <summary>
    /// Gets or sets the dialog icon glyph text. Use the desired icon font name as part of the font family.
    /// </summary>
    public string IconText
    {
        get => (string)GetValue(IconTextProperty);
        set => SetValue(IconTextProperty, value);
    }

    /// <summary>
    /// Gets or sets the foreground brush of the dialog icon.
    /// </summary>
    public Media::Brush IconBrush
    {
        get => (Media::Brush)GetValue(IconBrushProperty);
        set => SetValue(IconBrushProperty, value);
    }

    /// <summary>
    /// Creates a new instance.
    /// </summary>
    public MessageBoxView()
    {
        InitializeComponent();
        // The resource reference replaces the DodgerBlue default with the system accent brush and
        // follows changes to it while running.
        SetResourceReference(IconBrushProperty, SystemColors.AccentColorBrushKey);
    }
}
