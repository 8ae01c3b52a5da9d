/*
 * Shell window whose DataContext is the injected MainViewModel, exposing the module view models
 * for ribbon bindings. On load it registers the content frame and the ribbon with the navigation
 * services, then awaits the view model's initialization. Ribbon tab 0 is file mode: selecting it
 * clears navigation and signals IsFileModeActive. Dropped files go to the start view model.
 */
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using ZALVOTRO.UntisTool.Modul.ASD.ViewModels;
using ZALVOTRO.UntisTool.Modul.LBV.ViewModels;
using ZALVOTRO.UntisTool.Modul.SchILD.ViewModels;
using ZALVOTRO.UntisTool.Modul.Support.ViewModels;
using ZALVOTRO.UntisTool.Modul.Untis.ViewModels;
using ZALVOTRO.UntisTool.Modul.UntStat.ViewModels;
using ZALVOTRO.UntisTool.Modul.WebUntis.ViewModels;
using ZALVOTRO.UntisTool.ViewModels;

namespace ZALVOTRO.UntisTool.WPF.Views;

internal partial class MainWindow : Window, INotifyPropertyChanged
{
    /// <summary>
    /// Raised only for IsFileModeActive, which is computed from the ribbon selection and has no
    /// setter.
    /// </summary>
    public event PropertyChangedEventHandler? PropertyChanged;

    public MainViewModel ViewModel { get; }

    /// <summary>
    /// The module view models (singletons), so the ribbon tabs bind their IsEnabled/IsVisible and
    /// the mapping file commands.
    /// </summary>
    public MappingViewModel Mapping { get; } = App.GetService<MappingViewModel>();

    /// <summary>
    /// Like the other module properties, these initializers run before the constructor body, so the
    /// view models exist when InitializeComponent sets up the bindings.
    /// </summary>
    public ASDViewModel ASD { get; } = App.GetService<ASDViewModel>();

    public LBVViewModel LBV { get; } = App.GetService<LBVViewModel>();

    public UntStatViewModel UntStat { get; } = App.GetService<UntStatViewModel>();

    public SchILDViewModel SchILD { get; } = App.GetService<SchILDViewModel>();

    public WebUntisViewModel WebUntis { get; } = App.GetService<WebUntisViewModel>();

    public SupportViewModel Support { get; } = App.GetService<SupportViewModel>();

    public UntisViewModel Untis { get; } = App.GetService<UntisViewModel>();

    public MainWindow(MainViewModel viewModel)
    {
        // DataContext is set before InitializeComponent so XAML bindings resolve against the view
        // model from the start.
        DataContext = ViewModel = viewModel;
        InitializeComponent();
    }

    private async void Window_Loaded(object sender, RoutedEventArgs e)
    {
        // Frame and ribbon are registered before the initialization is awaited, so both are in
        // place while it runs; ConfigureAwait(true) keeps the continuation on the UI thread.
        ViewModel.NavigationService.RegisterFrame(ShellFrame);
        ViewModel.NavigationViewService.Initialize(MainRibbon);
        await ViewModel.InitializeLoadedAsync().ConfigureAwait(true);
    }

    private void RibbonMenue_Loaded(object sender, RoutedEventArgs e)
    {
        // Titelzeile des Ribbons ausblenden
        if (VisualTreeHelper.GetChildrenCount((DependencyObject)sender) > 0)
        {
            // Hides the title row only when the first visual child is a Grid with rows; other
            // templates are left alone.
            if (VisualTreeHelper.GetChild((DependencyObject)sender, 0) is Grid grid && grid.RowDefinitions.Count > 0)
            {
                grid.RowDefinitions[0].Height = new GridLength(0);
            }
        }
    }

    private void Ribbon_SelectionChanged(object sender, RoutedEventArgs e)
    {
        // Raised on every tab change so bindings on the computed property refresh.
        PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(nameof(IsFileModeActive)));
        if (MainRibbon.SelectedIndex == 0)
        {
            ViewModel.NavigationService.NavigateNowhere();
        }
    }

    public bool IsFileModeActive => MainRibbon.SelectedIndex == 0;

    private void BackButton_Click(object sender, RoutedEventArgs e)
    {
        ViewModel.NavigateToStartseite();
    }

    /// <summary>
    /// async void like every event handler: the import is awaited, so its errors reach the
    /// application's unhandled-exception handler instead of vanishing with the task.
    /// </summary>
    private async void StackPanel_Drop(object sender, DragEventArgs e)
    {
        // Only file drops are handled, and only the first path is opened when several files are
        // dropped.
        if (e.Data.GetDataPresent(DataFormats.FileDrop))
        {
            var files = (string[])e.Data.GetData(DataFormats.FileDrop);
            await ViewModel.StartViewModel.OpenFileAsync(files[0]).ConfigureAwait(true);
        }
    }
}
