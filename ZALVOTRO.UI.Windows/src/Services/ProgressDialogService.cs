using System.Windows;
using System.Windows.Data;

using ZALVOTRO.ComponentModel.MVVM.Services;

using ZALVOTRO.UI.Services;
using ZALVOTRO.UI.Windows.Controls;
using ZALVOTRO.UI.Windows.Views;

namespace ZALVOTRO.UI.Windows.Services;

public class ProgressDialogService : IProgressDialogService
{
    /// <summary>
    /// Runs the action on the thread pool while a modal progress dialog is shown, and closes the
    /// dialog when the action ends, including on failure or cancellation.
    /// </summary>
    public async Task RunAsync(
		Func<IProgress<ProgressData>, CancellationToken, Task> action,
		bool canCancel = true
	)
    {
        ArgumentNullException.ThrowIfNull(action);

		var viewModel = new ZALVOTRO.UI.ViewModels.ProgressViewModel();
		// Progress captures the calling synchronization context, so updates reach the view model
		// on the UI thread when called from it.
		var progress = new Progress<ProgressData>(viewModel.UpdateFromData);

		var mainWindow = Application.Current?.MainWindow;

		// Einmaliger Dialog
		var dialog = new ContentDialog()
		{
			Content		= new ProgressDialogView(),
			DataContext	= viewModel,
			CloseButtonText	= canCancel ? "Abbrechen" : string.Empty,
			Width		= 460,
			SizeToContent = SizeToContent.Height, 
		};

		// Wenn das MainWindow sichtbar ist, wird es Owner, sonst wird der Dialog auf dem Bildschirm zentriert.
		if (mainWindow is not null && mainWindow.IsVisible)
        {
            // wird direkt als Owner verwendet
            dialog.Owner = mainWindow;
		}
		else
		{
			// Without a visible main window there is no owner, so the dialog is centred on screen.
			dialog.WindowStartupLocation = WindowStartupLocation.CenterScreen;
		}

		// Fenster-Title aus der Progress-Eigenschaft laden
		dialog.SetBinding(Window.TitleProperty, new Binding(nameof(viewModel.Caption)));

		// Re-applies height sizing once the content is rendered.
		dialog.ContentRendered += (s, e) =>
		{
			dialog.SizeToContent = SizeToContent.Height;
		};

		// Schutz gegen das Schliessen per Fenster-Button während die Aktion läuft
		bool isWorkFinished = false;
		// While work runs, every close attempt is refused; it only turns into a single
		// cancellation request, and the action must honour the token to finish.
		dialog.Closing += (s, e) =>
		{
			// Nach Abschluss der Aktion darf der Dialog geschlossen werden
			if (isWorkFinished)
				return;

			// Wenn der User versucht mit ESC, Enter oder dem Schließen-Button vom Fenster zu schließen
			e.Cancel = true;

			// Nur einmalig versuchen den Abbruch auszulösen
			// Wenn ein Job nicht abgebrochen werden kann, dann aber den Dialog nicht schließen
			if (canCancel && !viewModel.CancellationTokenSource.IsCancellationRequested)
			{
				// Die Aktion kann über das übergebene CancellationToken abfragen, ob der Abbruch angefordert wurde.
				viewModel.CancelCommand.Execute(null);
				viewModel.Message = "Wird abgebrochen...";
			}
		};

		// Aktion auf dem Threadpool starten
		var workTask = Task.Run(() => action(progress, viewModel.CancellationTokenSource.Token));

		// Reaktion auf das Fertig-Ereignis der Task: Dialog automatisch schließen
		workTask.ContinueWith(_ =>
		{
			// Set before Close so the Closing handler lets the dialog close.
			isWorkFinished = true;
			// Scheduled on the captured context, so it runs on the UI thread while ShowDialog
			// pumps messages.
			dialog.Close();
		}, CancellationToken.None, TaskContinuationOptions.None, TaskScheduler.FromCurrentSynchronizationContext());

		// Dialog anzeigen
		dialog.ShowDialog();

		// Rethrows any exception or cancellation from the action to the caller after the dialog
		// has closed.
		await workTask.ConfigureAwait(true);
	}
}
