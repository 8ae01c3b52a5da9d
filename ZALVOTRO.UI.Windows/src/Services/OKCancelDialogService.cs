/*
 * Shows a caller-supplied view in an OK/Cancel ContentDialog bound to a given data context, and
 * reports whether OK was pressed. Both Execute variants share CreateDialog, which picks the owner
 * window and moves any fixed size set on the view onto the dialog. Two private attached properties
 * record the view's first size on the view itself. A view instance reused across calls therefore
 * keeps that size even after its own Width and Height were reset to auto.
 */
using System.Windows;

using ZALVOTRO.UI.Contracts.Services;
using ZALVOTRO.UI.Windows.Controls;

namespace ZALVOTRO.UI.Windows.Services;

public class OKCancelDialogService : IOKCancelDialogService
{
    /// <summary>
    /// The NaN default means no size has been recorded yet.
    /// </summary>
    private static readonly DependencyProperty OriginalWidthProperty =
		DependencyProperty.RegisterAttached("OriginalWidth", typeof(double), typeof(OKCancelDialogService),
		new PropertyMetadata(double.NaN));

    private static readonly DependencyProperty OriginalHeightProperty =
		DependencyProperty.RegisterAttached("OriginalHeight", typeof(double), typeof(OKCancelDialogService),
		new PropertyMetadata(double.NaN));

    /// <summary>
    /// When set, this takes precedence over Application.Current.MainWindow as the dialog owner.
    /// </summary>
    public static Window? MainWindow { get; set; }

    public bool Execute(object view, object dataContext, bool canResize = false, bool topmost = false, string? title = null)
	{
		var resizeMode = canResize ? ResizeMode.CanResize : ResizeMode.NoResize;
		var dialog = CreateDialog(view, dataContext, resizeMode, topmost, title);
		dialog.ShowDialog();
		return dialog.Result == ContentDialogResult.Primary;
	}

	public async Task<bool> ExecuteAsync(object view, object dataContext, bool canResize = false, bool topmost = false, string? title = null)
    {
		// Unlike Execute, a resizable async dialog gets a resize grip.
		var resizeMode = canResize ? ResizeMode.CanResizeWithGrip : ResizeMode.NoResize;
		var dialog = CreateDialog(view, dataContext, resizeMode, topmost, title);
		var result = await dialog.ShowAsync().ConfigureAwait(true);
		return result == ContentDialogResult.Primary;
	}

	private static ContentDialog CreateDialog(object view, object dataContext, ResizeMode resizeMode, bool topmost, string? title)
	{
		var mainWindow = MainWindow ?? Application.Current?.MainWindow;

		// Without any main window the dialog has no owner, so the call fails.
		if (mainWindow is null)
            throw new InvalidOperationException("Es konnte kein MainWindow für den Dialog-Service ermittelt werden!");

		var window = mainWindow;
		var dialog = new ContentDialog
		{
			Title = title ?? string.Empty,
			Content = view,
			PrimaryButtonText = "OK",
			CloseButtonText = "Abbruch",
			DataContext = dataContext,
			Topmost = topmost,
			ResizeMode = resizeMode,
			DefaultButton = ContentDialogButton.Primary,
			Owner = window
		};

		if (view is FrameworkElement fe)
		{
			// Ursprüngliche Größen sichern, falls noch nicht geschehen
			if (!double.IsNaN(fe.Width) && double.IsNaN((double)fe.GetValue(OriginalWidthProperty)))
				fe.SetValue(OriginalWidthProperty, fe.Width);

			if (!double.IsNaN(fe.Height) && double.IsNaN((double)fe.GetValue(OriginalHeightProperty)))
				fe.SetValue(OriginalHeightProperty, fe.Height);

			double originalWidth = (double)fe.GetValue(OriginalWidthProperty);
			double originalHeight = (double)fe.GetValue(OriginalHeightProperty);

			// Example: a view with Width 400 and Height 300 gives a 400 x 370 dialog with manual
			// sizing, and the view turns auto-sized to fill it. A later call with the same view
			// finds NaN on the view but still reads 400 and 300 from the attached properties.
			if (!double.IsNaN(originalWidth) && !double.IsNaN(originalHeight))
			{
				dialog.Width = originalWidth;
				dialog.Height = originalHeight + 70d; // Platz für die Buttons unten im Dialog
				fe.Width = double.NaN;
				fe.Height = double.NaN;
				dialog.SizeToContent = SizeToContent.Manual;
			}
			else if (!double.IsNaN(originalWidth))
			{
				// Only a width was fixed, so the dialog keeps that width and sizes its height to
				// the content.
				dialog.Width = originalWidth;
				fe.Width = double.NaN;
				dialog.SizeToContent = SizeToContent.Height;
			}
			else if (!double.IsNaN(originalHeight))
			{
				// Only a height was fixed, so the dialog width follows the content.
				dialog.Height = originalHeight + 70d; // Platz für die Buttons unten im Dialog
				fe.Height = double.NaN;
				dialog.SizeToContent = SizeToContent.Width;
			}
		}

		return dialog;
	}
}
