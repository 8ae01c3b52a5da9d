/*
 * Export CSV options page bound to the CSVFileSettings object. It offers fixed lists of encodings
 * and cultures. The quote flags are split across three checkboxes when the page is built and
 * recombined in UpdateSource. The delimiter and quote character are applied from their controls
 * only when UpdateSource runs.
 */
using ZALVOTRO.Extensions.Settings;
using ZALVOTRO.Text.CSV;
using ZALVOTRO.UI.Windows.Contracts.Settings;

using System.Globalization;
using System.Text;
using System.Windows;
using System.Windows.Controls;

namespace ZALVOTRO.UntisTool.WPF.Views.Settings;

internal partial class UntisExportSettingsView : UserControl, ISettingPage
{
    public CSVFileSettings ExportSettings { get; } = App.GetService<ISetting<CSVFileSettings>>().Value;

    public List<Encoding> AvailableEncodings { get; }

    public List<CultureInfo> AvailableCultures { get; }

    public UntisExportSettingsView()
    {
        InitializeComponent();
        AvailableEncodings = [
            Encoding.UTF8,
            Encoding.Unicode,
            Encoding.GetEncoding("ISO-8859-1"),
            Encoding.GetEncoding(1252),
        ];
        AvailableCultures =
        [
            new CultureInfo("de-DE"),
            new CultureInfo("en-US"),
            CultureInfo.InvariantCulture
        ];

        // Each checkbox mirrors one bit of the flags value. For example, Strings|NullStrings
        // checks the first and third boxes.
        Quotes q = ExportSettings.LineSettings.QuoteFlags;
        cbQuoteStrings.IsChecked = q.HasFlag(Quotes.Strings);
        cbQuoteEmpty.IsChecked = q.HasFlag(Quotes.EmptyStrings);
        cbQuoteNull.IsChecked = q.HasFlag(Quotes.NullStrings);

        DataContext = this;
    }

    public void UpdateSource()
    {     
        // If none of the three radio buttons is checked, the previous delimiter stays unchanged.
        if (rbComma.IsChecked == true) ExportSettings.LineSettings.Delimiter = ',';
        else if (rbSemi.IsChecked == true) ExportSettings.LineSettings.Delimiter = ';';
        else if (rbTab.IsChecked == true) ExportSettings.LineSettings.Delimiter = '\t';

        // Only the first character counts. For example, the text "ab" sets 'a', and an empty box
        // keeps the previous quote character.
        if (!string.IsNullOrEmpty(tbQuote.Text)) ExportSettings.LineSettings.QuoteChar = tbQuote.Text[0];

        // The flags are rebuilt from None, so clearing a checkbox removes its bit. For example,
        // only Empty checked yields EmptyStrings alone.
        Quotes q = Quotes.None;
        if (cbQuoteStrings.IsChecked == true) q |= Quotes.Strings;
        if (cbQuoteEmpty.IsChecked == true) q |= Quotes.EmptyStrings;
        if (cbQuoteNull.IsChecked == true) q |= Quotes.NullStrings;

        ExportSettings.LineSettings.QuoteFlags = q;
    }
}
