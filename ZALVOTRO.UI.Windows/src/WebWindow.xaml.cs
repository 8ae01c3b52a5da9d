using System.Windows;
using System.Windows.Controls;
using ZALVOTRO.UI.Contracts;

namespace ZALVOTRO.UI.Windows;

/// <summary>
/// Interaction logic for WebWindow.xaml
/// </summary>
public partial class WebWindow : Window
{
	/// <inheritdoc cref="WebWindow"/>
	public WebWindow()
	{
		InitializeComponent();
	}
	/// <summary>
	///		navigiert im WebBrowser
	/// </summary>
	/// <param name="uri">aufzurufenden Uri</param>
	public void Navigate(Uri uri)
	{
		// Must run on the window's UI thread, because webBrowser is a UI element.
		webBrowser.Navigate(uri);
	}
}
