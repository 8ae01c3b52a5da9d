/*
 * Shows information, warning and yes/no messages as a ContentDialog that hosts a MessageBoxView
 * and is owned by the application's main window. The sync and async public methods differ only in
 * how they reach ShowInternal, which builds and shows the dialog inside Dispatcher.Invoke so that
 * it runs on the UI thread. Each message kind fixes its icon glyph, brush key and button labels,
 * plus a default German caption used when caption is null.
 */
using System.Windows;

using ZALVOTRO.UI.Contracts.Services;
using ZALVOTRO.UI.Windows.Controls;

namespace ZALVOTRO.UI.Windows.Services;

public class MessageBoxService : IMessageBoxService
{
	// Segoe MDL2 Assets-Codepunkte (Info / Warnung / Fragezeichen)
	private const string s_infoIcon = "\uE946";
	private const string s_warningIcon = "\uE7BA";
	private const string s_questionIcon = "\uE897";

	/// <summary>
	/// Resource key, not a brush; it is resolved when the dialog is built, like the accent key
	/// below.
	/// </summary>
	private const string s_warningBrushKey = "ZALVOTRO.Brush.Text.Warning";

	// System-Akzentfarbe für Info
	private static readonly object s_infoBrushKey = SystemColors.AccentColorBrushKey;

	// ---------- Sync ----------

	public void Information(string message, string? caption = null) =>
		_ = ShowInternal(
			caption ?? "Info",
			message,
			s_infoIcon,
			s_infoBrushKey,
			primaryText: "OK",
			secondaryText: null);

	/// <summary>
	/// Only the primary "Ja" button counts as yes, so closing the dialog any other way returns
	/// false.
	/// </summary>
	public bool Question(string message, string? caption = null) =>
		ShowInternal(
			caption ?? "Bitte bestätigen!",
			message,
			s_questionIcon,
			s_infoBrushKey,
			primaryText: "Ja",
			secondaryText: "Nein") == ContentDialogResult.Primary;

	public void Warning(string message, string? caption = null) =>
		_ = ShowInternal(
			caption ?? "Hinweis!",
			message,
			s_warningIcon,
			s_warningBrushKey,
			primaryText: "OK",
			secondaryText: null);

	// ---------- Async ----------

	public Task InformationAsync(string message, string? caption = null) =>
		ShowInternalAsync(
			caption ?? "Info",
			message,
			s_infoIcon,
			s_infoBrushKey,
			primaryText: "OK",
			secondaryText: null);

	/// <summary>
	/// The continuation only compares the result, so it does not need to return to the UI context.
	/// </summary>
	public async Task<bool> QuestionAsync(string message, string? caption = null) =>
		await ShowInternalAsync(
			caption ?? "Bitte bestätigen!",
			message,
			s_questionIcon,
			s_infoBrushKey,
			primaryText: "Ja",
			secondaryText: "Nein").ConfigureAwait(continueOnCapturedContext: false)
			== ContentDialogResult.Primary;

	public Task WarningAsync(string message, string? caption = null) =>
		ShowInternalAsync(
			caption ?? "Hinweis!",
			message,
			s_warningIcon,
			s_warningBrushKey,
			primaryText: "OK",
			secondaryText: null);

	// ---------- Interne Dispatcher-Helfer ----------

	private static Task<ContentDialogResult> ShowInternalAsync(
		string title,
		string message,
		string iconText,
		object iconBrushKey,
		string primaryText,
		string? secondaryText)
	{
		var dispatcher = Application.Current.Dispatcher;

		// On a worker thread the dialog is queued to the UI thread, and the task completes when
		// the dialog closes. On the UI thread the dialog is shown at once, so the returned task is
		// already finished.
		if (!dispatcher.CheckAccess())
		{
			return dispatcher.InvokeAsync(() =>
				ShowInternal(title, message, iconText, iconBrushKey, primaryText, secondaryText)).Task;
		}

		return Task.FromResult(
			ShowInternal(title, message, iconText, iconBrushKey, primaryText, secondaryText));
	}

	private static ContentDialogResult ShowInternal(
		string title,
		string message,
		string iconText,
		object iconBrushKey,
		string primaryText,
		string? secondaryText)
	{
		return Application.Current.Dispatcher.Invoke(() =>
		{
			var content = new MessageBoxView
			{
				Message = message,
				IconText = iconText,
			};
			// A dynamic resource reference: the icon brush is looked up by key and follows later
			// changes to that resource.
			content.SetResourceReference(MessageBoxView.IconBrushProperty, iconBrushKey);

			var dialog = new ContentDialog
			{
				Title = title,
				Content = content,
				PrimaryButtonText = primaryText,
				SecondaryButtonText = secondaryText ?? string.Empty,
				DefaultButton = ContentDialogButton.Primary,
				Owner = Application.Current.MainWindow,
			};

			dialog.ShowDialog();
			// Result is read after the modal ShowDialog returns and is handed back to the caller
			// through Dispatcher.Invoke.
			return dialog.Result;
		});
	}
}
