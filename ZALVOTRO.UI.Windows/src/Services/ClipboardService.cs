/*
 * Copies text to the clipboard via WPF's Clipboard class, rejecting null first.
 */
using System.Windows;
using ZALVOTRO.UI.Contracts.Services;

namespace ZALVOTRO.UI.Windows.Services;

/// <inheritdoc />
public class ClipboardService : IClipboardService
{
	/// <inheritdoc />
	public void SetText(string text)
	{
		ArgumentNullException.ThrowIfNull(text);
		Clipboard.SetText(text);
	}
}
