/*
 * Shows the LBV settings for editing: the property initializer resolves them from the App services
 * before the constructor body runs, and the view becomes its own data context.
 */
using System.Runtime.Versioning;
using System.Windows.Controls;
using ZALVOTRO.Extensions.Settings;
using ZALVOTRO.UntisTool.Modul.LBV.Models;

namespace ZALVOTRO.UntisTool.WPF.Modul.LBV.Views.Settings;

/// <summary>
/// Interaction logic for LBVSettingsPdfView.xaml
/// </summary>
[SupportedOSPlatform("windows")]
internal sealed partial class LBVSettingsPDFView : UserControl
{
	public LBVSettings LBVSettings { get; } = App.GetService<ISetting<LBVSettings>>().Value;


	public LBVSettingsPDFView()
	{
		this.InitializeComponent();
		// XAML bindings then resolve through the LBVSettings property.
		DataContext = this;
	}
}
