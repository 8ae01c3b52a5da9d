using System.Runtime.Versioning;
using System.Windows;
using System.Windows.Controls;
using Win = System.Windows;
using DI = System.IO;

namespace ZALVOTRO.UI.Windows.Controls;

/// <summary>
/// Interaction logic for FilePicker
/// </summary>
[SupportedOSPlatform("windows")]
public partial class FilePicker : UserControl
{
    /// <summary>
    /// <see cref="DependencyProperty"/> backing the DefaultExt property.
    /// </summary>
    public static readonly DependencyProperty DefaultExtProperty =
        DependencyProperty.Register("DefaultExt", typeof(string), typeof(FilePicker), new PropertyMetadata(".*"));
    /// <summary>
    /// <see cref="DependencyProperty"/> backing the FileName property.
    /// </summary>
    public static readonly DependencyProperty FileNameProperty =
        DependencyProperty.Register("FileName", typeof(string), typeof(FilePicker),
        new FrameworkPropertyMetadata("", FrameworkPropertyMetadataOptions.BindsTwoWayByDefault));
    /// <summary>
    /// <see cref="DependencyProperty"/> backing the Filter property.
    /// </summary>
    public static readonly DependencyProperty FilterProperty =
        DependencyProperty.Register("Filter", typeof(string), typeof(FilePicker), new PropertyMetadata("Alle Dateien (*.*)|*.*"));
    /// <summary>
    /// <see cref="DependencyProperty"/> backing the InitialDirectory property.
    /// </summary>
    public static readonly DependencyProperty InitialDirectoryProperty =
        DependencyProperty.Register("InitialDirectory", typeof(string), typeof(FilePicker), new PropertyMetadata(string.Empty));
    /// <summary>
    /// <see cref="DependencyProperty"/> backing the Title property.
    /// </summary>
    public static readonly DependencyProperty TitleProperty =
        DependencyProperty.Register("Title", typeof(string), typeof(FilePicker), new PropertyMetadata(string.Empty));

    /// <summary>
    /// Gets or sets the default file extension.
    /// </summary>
    public string DefaultExt
    {
        get => (string)GetValue(DefaultExtProperty);
        set => SetValue(DefaultExtProperty, value);
    }

    /// <summary>
    /// Gets or sets the selected file path.
    /// </summary>
    public string FileName
    {
        get => (string)GetValue(FileNameProperty);
        set => SetValue(FileNameProperty, value);
    }

    /// <summary>
    /// Gets or sets a filter string that determines what types of files are displayed in the dialog box.
    /// </summary>
    public string Filter
    {
        get => (string)GetValue(FilterProperty);
        set => SetValue(FilterProperty, value);
    }

    /// <summary>
    /// Gets or sets the initially selected file directory.
    /// </summary>
    public string InitialDirectory
    {
        get => (string)GetValue(InitialDirectoryProperty);
        set => SetValue(InitialDirectoryProperty, value);
    }

    /// <summary>
    /// Gets or sets the title for the browser dialog.
    /// </summary>
    public string Title
    {
        get => (string)GetValue(TitleProperty);
        set => SetValue(TitleProperty, value);
    }

    /// <summary>
    /// Creates a new instance.
    /// </summary>
    public FilePicker()
    {
        InitializeComponent();
    }

    private void ButtonClick(object sender, Win::RoutedEventArgs e)
    {
        // Both stay empty when FileName is blank, so the dialog opens with no preset file.
        var fileName = "";
        var fileDirectory = "";

        // Parse text field content
        if (!string.IsNullOrWhiteSpace(FileName))
        {
            fileName = DI.Path.GetFileName(FileName);
            // GetDirectoryName returns null for a root path or a bare file name; the check below
            // handles that.
            fileDirectory = DI.Path.GetDirectoryName(FileName);
        }

        // A missing or nonexistent folder falls back to InitialDirectory, with environment
        // variables such as %USERPROFILE% expanded.
        if (string.IsNullOrWhiteSpace(fileDirectory) || !DI.Directory.Exists(fileDirectory))
            fileDirectory = string.IsNullOrWhiteSpace(InitialDirectory) ? "" : Environment.ExpandEnvironmentVariables(InitialDirectory);

        // Configure open file dialog box
        var dialog = new Microsoft.Win32.OpenFileDialog
        {
            Title = Title,
            FileName = fileName,
            Filter = Filter,
            InitialDirectory = fileDirectory,
            DefaultExt = DefaultExt
        };

        // Show open file dialog box
        if (dialog.ShowDialog() == true)
        {
            FileName = dialog.FileName;
            // The source is updated explicitly so the new path reaches it even when the binding's
            // UpdateSourceTrigger is not PropertyChanged.
            var bindingExpression = GetBindingExpression(FileNameProperty);
            bindingExpression?.UpdateSource();
        }
    }
}
