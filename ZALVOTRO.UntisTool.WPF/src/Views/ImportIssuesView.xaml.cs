/*
 * User control shown for ImportIssuesViewModel; a new transient instance is created on each
 * resolve.
 */
using System.Windows.Controls;
using ZALVOTRO.UI.Contracts.Views;
using ZALVOTRO.UntisTool.ViewModels;

namespace ZALVOTRO.UntisTool.WPF.Views;

internal partial class ImportIssuesView : UserControl, IView<ImportIssuesViewModel>
{
    public ImportIssuesView()
    {
        InitializeComponent();
    }
}
