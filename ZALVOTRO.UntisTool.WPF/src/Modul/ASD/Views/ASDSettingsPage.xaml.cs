using ZALVOTRO.Extensions.Settings;
using ZALVOTRO.UntisTool.Modul.ASD.Models;

using System.Runtime.Versioning;
using System.Windows.Controls;

namespace ZALVOTRO.UntisTool.WPF.Modul.ASD.Views;

/// <summary>
/// Interaktionslogik für die Einstellungen-Seite
/// </summary>
[SupportedOSPlatform("windows")]
internal sealed partial class ASDSettingsPage : UserControl
{
	#region Eigenschaften

	/// <summary>
	/// Dient zur Binding der ganzen Seite, damit die Eigenschaften der ganzen Seite abgefragt werden können.
	/// </summary>
	public ASDSettings ASDSettings { get; } = App.GetService<ISetting<ASDSettings>>().Value;

	#endregion Eigenschaften

	#region Konstruktoren

	/// <summary>
	/// Standardkonstruktor
	/// </summary>
	public ASDSettingsPage()
	{
		// Runs before the DataContext is set, so the XAML bindings resolve against this page only
		// afterwards.
		InitializeComponent();
		// The page is its own binding source, so the XAML binds through the ASDSettings property;
		// the settings object comes from the service container when the page is constructed.
		DataContext = this;
	}

	#endregion Konstruktoren
}
