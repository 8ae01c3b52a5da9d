/*
 * User control whose code-behind only loads its XAML markup.
 */
using System.Windows.Controls;

namespace ZALVOTRO.UntisTool.WPF.Views;

internal partial class ResultCollectionPage : UserControl
{
    public ResultCollectionPage()
    {
        InitializeComponent();
    }
}
