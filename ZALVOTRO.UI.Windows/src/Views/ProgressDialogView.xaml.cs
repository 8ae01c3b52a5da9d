using System.Windows.Controls;

namespace ZALVOTRO.UI.Windows.Views;

/// <summary>
/// Interaction logic for ProgressDialog.xaml
/// </summary>
public partial class ProgressDialogView : UserControl
{
	/// <inheritdoc cref="ProgressDialogView"/>
	public ProgressDialogView()
	{
		// Only loads the XAML. The view has no logic of its own.
		InitializeComponent();
	}
}
