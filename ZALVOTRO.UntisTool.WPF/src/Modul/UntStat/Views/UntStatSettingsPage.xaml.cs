using ZALVOTRO.Extensions.Settings;
using ZALVOTRO.UntisTool.Modul.UntStat.Models;

using System.Runtime.Versioning;
using System.Windows.Controls;

namespace ZALVOTRO.UntisTool.WPF.Modul.UntStat.Views;

/// <summary>
/// Interaktionslogik für die Einstellungen-Seite des UntStat-Konverters
/// </summary>
[SupportedOSPlatform("windows")]
internal sealed partial class UntStatSettingsPage : UserControl
{
	#region Eigenschaften

	/// <summary>
	/// Dient zur Binding der ganzen Seite, damit die Eigenschaften der ganzen Seite abgefragt werden können.
	/// </summary>
	public UntStatSettings UntStatSettings { get; } = App.GetService<ISetting<UntStatSettings>>().Value;

	#endregion Eigenschaften

	#region Konstruktoren

	/// <summary>
	/// Standardkonstruktor
	/// </summary>
	public UntStatSettingsPage()
	{
		InitializeComponent();
		DataContext = this;
	}

	#endregion Konstruktoren
}
