/*
 * Page around a data grid that settles pending edits when navigated away: it tries to commit the
 * cell, then the row, and cancels both when either commit fails.
 */
using System.Windows.Controls;
using ZALVOTRO.UI.Contracts.Navigation;

namespace ZALVOTRO.UntisTool.WPF.Views;

internal partial class DataGridPage : Page, INavigationAware
{
    public DataGridPage()
    {
        InitializeComponent();
    }

    public void OnNavigatedFrom()
    {
        // Offene Bearbeitungen übernehmen, sonst verwerfen
        var cellCommitted = DataGrid.CommitEdit(DataGridEditingUnit.Cell, true);
        // Short-circuit: the row commit runs only after the cell commit succeeds.
        var rowCommitted = cellCommitted && DataGrid.CommitEdit(DataGridEditingUnit.Row, true);
        if (!cellCommitted || !rowCommitted)
        {
            DataGrid.CancelEdit(DataGridEditingUnit.Cell);
            DataGrid.CancelEdit(DataGridEditingUnit.Row);
        }
    }

    public void OnNavigatedTo(object extraData)
    {
    }
}
