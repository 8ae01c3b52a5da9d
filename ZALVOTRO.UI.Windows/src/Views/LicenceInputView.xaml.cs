using System.Windows.Controls;
using ZALVOTRO.Crypt;

namespace ZALVOTRO.UI.Windows.Views;

/// <summary>
/// Interaction logic for LicenceInputView.xaml
/// </summary>
public partial class LicenceInputView : UserControl
{
	/// <inheritdoc cref="LicenceInputView"/>
	public LicenceInputView()
	{
		InitializeComponent();
	}

	/// <summary>
	///     Formatiert den Text in die typischen Lizenzschlüssel-Sequenzen
	/// </summary>
	/// <param name="sender">Aufrufer</param>
	/// <param name="e">Ereignisparameter</param>
	private void TextBox_TextChanged(object sender, TextChangedEventArgs e)
	{
		if (sender is not TextBox textBox)
			return;

		// A replace, such as pasting over a selection, counts as inserting.
		var isInserting = e.Changes.Any(c => c.AddedLength > 0);
		var formatted = LicenceKeyFormatter.Format(textBox.Text, isInserting);

		// Assigning Text raises TextChanged again. This check ends that once Format returns the
		// text unchanged.
		if (textBox.Text != formatted)
		{
			// Read before Text is assigned, because assigning Text resets the caret.
			var oldCaret = textBox.SelectionStart;
			var oldLength = textBox.Text.Length;
			textBox.Text = formatted;
			textBox.SelectionStart = LicenceKeyFormatter.GetSelectionStart(oldCaret, oldLength, formatted.Length, isInserting);
		}
	}
}
