/*
 * Code-behind for the ASD page; constructing it only builds the controls declared in its XAML
 * markup.
 */
using System.Windows.Controls;

namespace ZALVOTRO.UntisTool.WPF.Modul.ASD.Views;

/// <summary>
/// Interaktionslogik für ASDPage.xaml
/// </summary>
internal partial class ASDPage : Page
{
	#region Konstruktoren

	public ASDPage()
	{
		InitializeComponent();
	}

	#endregion Konstruktoren
}
