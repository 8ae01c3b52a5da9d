/*
 * A Page, not a UserControl, whose code-behind only loads its XAML and sets no data context.
 */
using System.Windows.Controls;
using ZALVOTRO.UI.Contracts.Views;
using ZALVOTRO.UntisTool.Modul.SchILD.ViewModels;

namespace ZALVOTRO.UntisTool.WPF.Modul.SchILD.Views; 
/// <summary>
/// Interaction logic for SelectPeriodeView.xaml
/// </summary>
internal sealed partial class SelectPeriodeView : Page
{
	public SelectPeriodeView()
	{
		this.InitializeComponent();
	}
}
