using System.Windows;

namespace ZALVOTRO.UntisTool.WPF.Modul.UntStat.Views;

/// <summary>
/// Interaktionslogik für UntStatBerichtWindow.xaml
/// </summary>
internal partial class UntStatBerichtWindow : Window
{
	#region Konstruktoren

	public UntStatBerichtWindow()
	{
		// Der WindowService setzt das UntStatBerichtViewModel als DataContext.
		InitializeComponent();
	}

	#endregion Konstruktoren
}
