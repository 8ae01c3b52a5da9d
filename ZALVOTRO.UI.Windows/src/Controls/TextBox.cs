using System.Globalization;
using System.Windows;
using System.Windows.Controls.Primitives;
using System.Windows.Documents;
using static System.Windows.Media.FontFamily;
using Media = System.Windows.Media;

namespace ZALVOTRO.UI.Windows.Controls;

/// <summary>
/// Erweiterung des TextBox Controls mit der Möglichkeit Placeholder-Text anzuzeigen, wenn der Text der TextBox leer ist.
/// </summary>
public class TextBox : System.Windows.Controls.TextBox
{
    ///<summary>
    /// <see cref="DependencyProperty"/> backing the PlaceholderText property.
    ///</summary>
    public static readonly DependencyProperty PlaceholderTextProperty =
        DependencyProperty.Register("PlaceholderText", typeof(string), typeof(TextBox),
            new PropertyMetadata(string.Empty, OnPlaceholderTextChanged));

    ///<summary>
    /// <see cref="DependencyProperty"/> backing the IconGlyph property.
    ///</summary>
    public static readonly DependencyProperty IconGlyphProperty =
        DependencyProperty.Register("IconGlyph", typeof(string), typeof(TextBox),
            new PropertyMetadata(string.Empty, OnPlaceholderTextChanged));

    /// <summary>
    /// Primary Windows 11 Segoe Fluent icon font family for text field prefix glyphs.
    /// </summary>
    private static readonly Media::FontFamily s_iconFont = new("Segoe Fluent Icons, Segoe MDL2 Assets");

    /// <summary>
    /// Stays null until the control is loaded inside an adorner layer.
    /// </summary>
    private PlaceholderAdorner? _placeholderAdorner;

    /// <summary>
    /// Erstellt eine TextBox-Instanz.
    /// </summary>
    public TextBox()
    {
        Loaded += OnLoaded;
        Unloaded += OnUnloaded;
        // Änderungen am Text müssen dem Placeholder-Text signalisiert werden, damit er ein- und ausgeblendet wird.
        TextChanged += (_, _) => _placeholderAdorner?.InvalidateVisual();
    }

    /// <summary>
    /// Gets or sets the watermark text to display.
    /// </summary>
    public string PlaceholderText
    {
        get => (string)GetValue(PlaceholderTextProperty);
        set => SetValue(PlaceholderTextProperty, value);
    }

    /// <summary>
    /// Gets or sets the left-aligned Unicode glyph from the Segoe Fluent Icons font hinting user's which values the field is requiring.
    /// </summary>
    public string IconGlyph
    {
        get => (string)GetValue(IconGlyphProperty);
        set => SetValue(IconGlyphProperty, value);
    }

    /// <summary>
    /// Shared by PlaceholderText and IconGlyph; both only need a redraw.
    /// </summary>
    private static void OnPlaceholderTextChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
    {
        var textBox = (TextBox)d;
        textBox._placeholderAdorner?.InvalidateVisual();
    }

    private void OnLoaded(object sender, RoutedEventArgs e)
    {
        // Loaded can fire more than once, for example after re-parenting, so a second adorner is
        // not added.
        if (_placeholderAdorner is not null)
            return;

        var layer = System.Windows.Documents.AdornerLayer.GetAdornerLayer(this);
        // Without an adorner layer, for example outside a window decorator, no placeholder or icon
        // is drawn.
        if (layer is not null)
        {
            _placeholderAdorner = new PlaceholderAdorner(this);
            layer.Add(_placeholderAdorner);
        }
    }

    private void OnUnloaded(object sender, RoutedEventArgs e)
    {
        if (_placeholderAdorner is not null)
        {
            // The adorner is removed and cleared so that a later Loaded adds a fresh one to the
            // new layer.
            System.Windows.Documents.AdornerLayer.GetAdornerLayer(this)?.Remove(_placeholderAdorner);
            _placeholderAdorner = default;
        }
    }

    /// <summary>
    /// Adorner used to draw the watermark over the TextBox without using TextBox.Text.
    /// </summary>
    private sealed class PlaceholderAdorner : Adorner
    {
        private readonly TextBox _textBox;

        public PlaceholderAdorner(TextBox textBox) : base(textBox)
        {
            _textBox = textBox;
            // The adorner lets clicks pass through to the TextBox below it.
            IsHitTestVisible = false;
        }

        protected override void OnRender(Media::DrawingContext drawingContext)
        {
            var dpi = Media::VisualTreeHelper.GetDpi(_textBox).PixelsPerDip;
            if (!string.IsNullOrEmpty(_textBox.IconGlyph))
            {
                // Resource brushes fall back to gray when the theme key cannot be found.
                Media::Brush fgBrush = _textBox.TryFindResource("ZALVOTRO.Brush.Text.Secondary") as Media::Brush ?? Media::Brushes.Gray;
                var ft = new Media::FormattedText(_textBox.IconGlyph, CultureInfo.InvariantCulture,
                    FlowDirection.LeftToRight, new Media::Typeface(s_iconFont, FontStyles.Normal, FontWeights.Normal, FontStretches.Normal),
                    _textBox.FontSize, fgBrush, dpi);
                // The icon sits 10 units inside the left border and is centred vertically; with a
                // height of 32 and a glyph of 16 it is drawn at y = 8.
                double xCoord = _textBox.BorderThickness.Left + 10, yCoord = Math.Max(0, (_textBox.ActualHeight - ft.Height) / 2);
                drawingContext.DrawText(ft, new Point(xCoord, yCoord));
            }

            var watermark = _textBox.PlaceholderText;
            // The placeholder is drawn only for empty text and a non-empty placeholder; the icon
            // is drawn either way.
            if (!string.IsNullOrEmpty(_textBox.Text) || string.IsNullOrEmpty(watermark))
                return;

            Media::Brush foreground = _textBox.TryFindResource("ZALVOTRO.Brush.Text.Tertiary") as Media::Brush ?? Media::Brushes.Gray;
            // The 2 matches the text's inner offset; with border 1 and padding 4 the placeholder
            // starts at x = 7.
            double x = _textBox.BorderThickness.Left + _textBox.Padding.Left + 2, y;
            double trimWidth = _textBox.BorderThickness.Right + _textBox.Padding.Right + 2;

            var formattedText = new Media::FormattedText(
                watermark,
                CultureInfo.CurrentUICulture,
                _textBox.FlowDirection,
                new Media::Typeface(_textBox.FontFamily, _textBox.FontStyle, _textBox.FontWeight, _textBox.FontStretch),
                _textBox.FontSize,
                foreground,
                dpi)
            {
                // One line, trimmed with an ellipsis, and at least 1 unit wide so that narrow
                // boxes do not give an invalid width.
                MaxLineCount = 1,
                MaxTextWidth = Math.Max(1, _textBox.ActualWidth - x - trimWidth),
                Trimming = TextTrimming.CharacterEllipsis
            };

            y = Math.Max(0, (_textBox.ActualHeight - formattedText.Height) / 2);
            drawingContext.DrawText(formattedText, new Point(x, y));
        }
    }
}
