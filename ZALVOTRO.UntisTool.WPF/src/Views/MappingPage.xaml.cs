/*
 * Code-behind for the mapping page, created as a container singleton.
 */
using System.Windows.Controls;

namespace ZALVOTRO.UntisTool.WPF.Views;

internal partial class MappingPage : Page
{
    public MappingPage()
    {
        InitializeComponent();
    }
}
