/*
 * User control registered as the view for RenewMappingOptions, created freshly per resolve.
 */
using System.Windows.Controls;
using ZALVOTRO.UI.Contracts.Views;
using ZALVOTRO.UntisTool.Services;

namespace ZALVOTRO.UntisTool.WPF.Views;

internal partial class RebuildMappingView : UserControl, IView<RenewMappingOptions>
{
    public RebuildMappingView()
    {
        InitializeComponent();
    }
}
