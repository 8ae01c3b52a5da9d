using System.Windows.Controls;

namespace ZALVOTRO.UntisTool.WPF.Modul.UntStat.Views;

/// <summary>
/// Interaktionslogik für UntStatPage.xaml
/// </summary>
internal partial class UntStatPage : Page
{
	#region Konstruktoren

	public UntStatPage()
	{
		// Loads the controls declared in UntStatPage.xaml.
		InitializeComponent();
	}

	#endregion Konstruktoren
}
