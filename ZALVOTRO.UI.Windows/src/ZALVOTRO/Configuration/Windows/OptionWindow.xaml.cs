using System.Runtime.Versioning;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Media;
using ZALVOTRO.UI.Windows;
using ZALVOTRO.UI.Windows.Configuration;
using ZALVOTRO.UI.Windows.Contracts.Settings;
using ZALVOTRO.UI.Windows.Controls;

namespace ZALVOTRO.Configuration.Windows;

[SupportedOSPlatform("windows")]
public partial class OptionWindow
{
	/// <summary>
	/// Pages loaded so far, keyed by Uri. Each page is loaded only once, so edits survive switching
	/// pages, and only pages that were opened are saved.
	/// </summary>
	private readonly Dictionary<Uri, object> _frames = new();

	private OptionWindow()
	{
		InitializeComponent();
		tvPages.DataContext = DataContext;
	}
	/// <summary>
	/// Static root shared by every dialog. The tree binds to its children through x:Static.
	/// </summary>
	public static readonly FrameNode Pages = new("");
	public static async Task<bool> ExecuteAsync(string optionPath = "")
	{
		var optionControl = new OptionWindow();
		// The path is split on backslashes and empty segments are dropped, so an empty path
		// matches no node.
		var nodePath = optionPath.Split(['\\'], StringSplitOptions.RemoveEmptyEntries);
		FrameNode? node = null;
		// Every page with a Uri (the root enumerates itself and all nodes below it) is checked
		// against every segment. The last page whose header matches any segment wins.
		foreach (var page in Pages.OfType<FrameNode>().Where(n => n.Uri != null))
		{
			foreach (var q in nodePath)
			{
				if (Equals(q, page.Header)) // Wenn der q dem Header des node entspricht
				{
					node = page;
					break;
				}
			}
		}
		// Selects the matched page (the tree binds IsSelected, which loads the page) and scrolls
		// it into view once the tree has loaded.
		if (node != null)
		{
			foreach (var page in Pages.OfType<FrameNode>())
				page.IsSelected = page == node;
			optionControl.tvPages.Loaded += (sender, e) =>
			{
				if (optionControl.tvPages.ItemContainerGenerator.ContainerFromItem(node) is TreeViewItem treeViewItem)
					treeViewItem.BringIntoView();
			};
		}

		// Resuming on the UI thread is required because saving touches the pages' controls.
		var result = await FallbackHostExecutor.ExecuteAsync("Configuration", optionControl).ConfigureAwait(true);
		if (result == ContentDialogResult.Primary)
			optionControl.SaveAllSettings();
		return result == ContentDialogResult.Primary;
	}
	private void TreeViewSelectedItemChanged(object sender, RoutedPropertyChangedEventArgs<object> e)
	{
		if (e.NewValue is FrameNode node)
		{
			if (node.Uri != null)
			{
				if (!_frames.TryGetValue(node.Uri, out var result))
				{
					result = Application.LoadComponent(node.Uri);
					_frames.Add(node.Uri, result);
				}

				ContentFrame.Content = result;
			}
		}
	}
	private void SaveAllSettings()
	{
		// Bindings are pushed first so that values still held in controls reach their sources
		// before the page commits them.
		foreach (var (_, o) in _frames)
		{
			if (o is DependencyObject dependencyObject)
				UpdateAllBindings(dependencyObject);

			if (o is ISettingPage settingPage)
				settingPage.UpdateSource();
		}
	}
	/// <summary>
	///		Aktualisiert alle Bindings im Objekt und seinen Kindern
	/// </summary>
	/// <param name="obj">Objekt, welches aktualisiert werden soll</param>
	private static void UpdateAllBindings(DependencyObject obj)
	{
		// LocalValueEnumerator ermöglicht eine effiziente Aufzählung von Wert, die in der
		// Eigenschaft eines Dependency-Objekts hinterlegt ist)
		var propertyEnumerator = obj.GetLocalValueEnumerator();
		// Only bindings set as local values are found. Bindings applied by style setters are not
		// enumerated.
		while (propertyEnumerator.MoveNext())
		{
			var entry = propertyEnumerator.Current;
			// GetBindingExpression returns null for MultiBinding and PriorityBinding, hence the
			// null check.
			if (BindingOperations.IsDataBound(obj, entry.Property))
			{
				var binding = BindingOperations.GetBindingExpression(obj, entry.Property);
				binding?.UpdateSource();
			}
		}

		// Walks the visual tree only, so content that has not been generated yet is not reached.
		var childrenCount = VisualTreeHelper.GetChildrenCount(obj);
		for (var i = 0; i < childrenCount; i++)
		{
			var child = VisualTreeHelper.GetChild(obj, i);
			UpdateAllBindings(child);
		}
	}
}
