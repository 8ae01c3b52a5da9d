/*
 * Shows an about dialog owned by the main window. Its bound properties are filled once from
 * IApplicationInfoService, the project link opens through the shell's default handler, and the
 * window can be dragged by its body.
 */
using System.Windows;
using System.Windows.Input;
using ZALVOTRO.Contracts.ComponentModel.MVVM.Services;

namespace ZALVOTRO.UI.Windows.Views;

/// <summary>
/// Interaction logic for InfoDialog.xaml
/// </summary>
internal sealed partial class InfoDialog
{
	public InfoDialog(IApplicationInfoService service)
    {
	    ArgumentNullException.ThrowIfNull(service);

		InitializeComponent();
        Owner = Application.Current.MainWindow;
        DataContext = this;
        Title = service.Title;
        ProjectURL = service.InfoUrl;
        Version = $"Version {service.Version}";
        Copyright = service.Copyright;
        PART_OkButton.Click += (s,e) => Close();

        PART_ProjectLink.RequestNavigate += Hyperlink_RequestNavigate;
    }
    public string Version { get; }
    public string Copyright { get; }
    public Uri ProjectURL { get; }
    public string ProjectURLText
    {
	    // Drops scheme and port and shows host, path and query unescaped.
	    get => ProjectURL.GetComponents(UriComponents.Host | UriComponents.Path | UriComponents.Query, UriFormat.Unescaped);
    }

	private void Hyperlink_RequestNavigate(object sender, System.Windows.Navigation.RequestNavigateEventArgs e)
	{
		try
		{
			var p = new System.Diagnostics.Process
			{
				StartInfo = new System.Diagnostics.ProcessStartInfo(e.Uri.AbsoluteUri) { UseShellExecute = true }
			};
			using (p)
			{
				p.Start();
				e.Handled = true;
			}
		}
		catch (Exception ex)
		{
			// Launch failures surface as a WarningException with the original error as inner
			// exception.
			throw new System.ComponentModel.WarningException("Der Link konnte nicht geöffnet werden. Bitte überprüfen Sie Ihre Standardbrowser-Einstellungen.", ex);
		}
	}
    protected override void OnMouseLeftButtonDown(MouseButtonEventArgs e)
    {
	    base.OnMouseLeftButtonDown(e);
		if (e.ButtonState == MouseButtonState.Pressed)
			DragMove();
    }

    private void Window_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
	{
	}
}
