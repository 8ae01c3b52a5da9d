using System.Windows;
using System.Windows.Controls;
using Win = System.Windows;

namespace ZALVOTRO.UI.Windows.Controls;

/// <summary>
/// Interaction logic for DirectoryPicker
/// </summary>
public partial class DirectoryPicker : UserControl
{
    /// <summary>
    /// <see cref="DependencyProperty"/> backing the SelectedDirectory property.
    /// </summary>
    public static readonly DependencyProperty SelectedDirectoryProperty =
        DependencyProperty.Register(nameof(SelectedDirectory), typeof(string), typeof(DirectoryPicker),
        new FrameworkPropertyMetadata(default, FrameworkPropertyMetadataOptions.BindsTwoWayByDefault));

    /// <summary>
    /// <see cref="DependencyProperty"/> backing the Description property.
    /// </summary>
    public static readonly DependencyProperty DescriptionProperty =
        DependencyProperty.Register(nameof(Description), typeof(string), typeof(DirectoryPicker),
        new PropertyMetadata(default(string?)));

    /// <summary>
    /// <see cref="DependencyProperty"/> backing the ShowNewFolderButton property.
    /// </summary>
    public static readonly DependencyProperty ShowNewFolderButtonProperty =
        DependencyProperty.Register(nameof(ShowNewFolderButton), typeof(bool), typeof(DirectoryPicker),
        new PropertyMetadata(true));

    /// <summary>
    /// Gets or sets the selected folder path.
    /// </summary>
    public string? SelectedDirectory
    {
        // Reads null when the property is unset, because its default is null.
        get => GetValue(SelectedDirectoryProperty) as string;
        set => SetValue(SelectedDirectoryProperty, value);
    }

    /// <summary>
    /// Gets or sets the title of the folder browser dialog.
    /// </summary>
    public string? Description
    {
        get => GetValue(DescriptionProperty) as string;
        set => SetValue(DescriptionProperty, value);
    }

    /// <summary>
    /// Gets or sets whether the New Folder button is visible in the system's folder browser dialog box.
    /// </summary>
    public bool ShowNewFolderButton
    {
        get => (bool)GetValue(ShowNewFolderButtonProperty);
        set => SetValue(ShowNewFolderButtonProperty, value);
    }

    /// <summary>
    /// Creates a new instance.
    /// </summary>
    public DirectoryPicker()
    {
        InitializeComponent();
    }

    private void ButtonClick(object sender, Win::RoutedEventArgs e)
    {
        // SelectedPath als Startpfad übergeben
        var dlg = new Microsoft.Win32.OpenFolderDialog()
        {
            Title = Description ?? "Ordner auswählen",
            InitialDirectory = SelectedDirectory ?? string.Empty
        };

        // Dialog öffnen und Pfad übernehmen
        if (dlg.ShowDialog() == true)
        {
            // Cancelling leaves the current value as it is; the two-way default pushes the new
            // path to the source.
            SelectedDirectory = dlg.FolderName;
        }
    }
}
