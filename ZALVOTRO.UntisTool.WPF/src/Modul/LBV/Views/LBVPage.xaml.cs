/*
 * Keeps a data grid's month columns in step with messages: each rebuild removes the columns added
 * last time, then inserts a value column and a marker column for every month of the message's
 * range. The added columns are tracked so that the next rebuild removes only those. A change of
 * the current view model ends any pending grid edit.
 */
using System.Collections.Generic;
using System.Globalization;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using CommunityToolkit.Mvvm.Messaging;
using ZALVOTRO.Core;
using ZALVOTRO.UI.Windows.Controls;
using ZALVOTRO.UI.Windows.Data;
using ZALVOTRO.UntisTool.Messages;
using ZALVOTRO.UntisTool.Modul.LBV.Messages;

namespace ZALVOTRO.UntisTool.WPF.Modul.LBV.Views;

/// <summary>
///     Interaction logic for LBVPage.xaml
/// </summary>
internal sealed partial class LBVPage :
    Page,
    IRecipient<CurrentViewModelChangedMessage>,
    IRecipient<RebuildColumnsMessage>
{
    /// <summary>
    /// Holds only the columns added by a rebuild, so columns defined in XAML are never removed.
    /// </summary>
    private readonly ICollection<DataGridColumn> _dataGridColumns = [];
    private readonly StringConverter _stringConverter = new();

    public LBVPage()
    {
        this.InitializeComponent();
        // Registers both handlers; the weak-reference messenger does not keep the page alive.
        WeakReferenceMessenger.Default.RegisterAll(this);
    }

    void IRecipient<CurrentViewModelChangedMessage>.Receive(CurrentViewModelChangedMessage message)
    {
        // Pending edits are committed first so they are not lost; any edit still open is then
        // cancelled, so the grid leaves edit mode.
        DataGrid.CommitEdit();
        DataGrid.CancelEdit();
    }

    void IRecipient<RebuildColumnsMessage>.Receive(RebuildColumnsMessage message)
    {
        foreach (var column in _dataGridColumns)
            DataGrid.Columns.Remove(column);

        _dataGridColumns.Clear();

        // Month columns start at position 8, two per month, so three months fill positions 8 to
        // 13; the grid needs at least eight columns already.
        var i = 8;

        foreach (var item in message.Range.Months())
        {
            var name = item.ToString("MMM yy", CultureInfo.CurrentCulture);
            // The month's integer value picks the entry in Abrechnungen.
            var index = (int)item;

            // Read-only; for a numeric value the format "#" shows zero as an empty cell and 3.6 as
            // "4". Sorting uses the bound value, not the shown text.
            var mehrArbeit = new DataGridTextColumn
            {
                Header = name,
                Binding = new Binding($"Abrechnungen[{index}].Mehrarbeit")
                {
                    Mode = BindingMode.OneWay, StringFormat = "{0:#}"
                },
                SortMemberPath = $"Abrechnungen[{index}].Mehrarbeit",
                ElementStyle =
                    new Style(typeof(TextBlock))
                    {
                        Setters =
                        {
                            new Setter(
                                ToolTipProperty, 
                                new Binding($"Abrechnungen[{index}].Bagatellgrenze")
                                {
                                    Mode = BindingMode.OneWay,
                                    Converter = _stringConverter,
                                    ConverterParameter = "Bagatellgrenze {0:F2}"
                                })
                        }
                    }
            };

            DataGrid.Columns.Insert(i++, mehrArbeit);
            _dataGridColumns.Add(mehrArbeit);

            var info = new DataGridTextColumn
            {
                Header = "M.",
                Binding = new Binding($"Abrechnungen[{index}].Merkmal")
                {
                    Mode = BindingMode.OneWay
                },
                SortMemberPath = $"Abrechnungen[{index}].Merkmal"
            };

            DataGrid.Columns.Insert(i++, info);
            _dataGridColumns.Add(info);
        }
    }
}
