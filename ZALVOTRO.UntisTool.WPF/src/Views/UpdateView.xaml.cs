using System.Windows.Controls;
using ZALVOTRO.UI.Contracts.Views;
using ZALVOTRO.UntisTool.ViewModels;

namespace ZALVOTRO.UntisTool.WPF.Views;

internal partial class UpdateView : UserControl, IView<UpdateViewModel>
{
    /// <summary>
    /// Resolved through IView for the update dialog.
    /// </summary>
    public UpdateView()
    {
        InitializeComponent();
    }
}
