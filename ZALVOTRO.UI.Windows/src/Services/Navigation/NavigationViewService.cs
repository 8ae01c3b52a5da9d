using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Controls.Ribbon;
using ZALVOTRO.UI.Contracts.Navigation;
using ZALVOTRO.UI.Services.Navigation;
using ZALVOTRO.UI.Windows.Helpers;

namespace ZALVOTRO.UI.Windows.Services.Navigation
{
    /// <summary>
    /// Defines the <see cref="NavigationViewService" />
    /// </summary>
    public class NavigationViewService : INavigationViewService
    {
        #region Fields

        /// <summary>
        /// Defines the _navigationService
        /// </summary>
        private INavigationService _navigationService;

        /// <summary>
        /// Defines the _container
        /// </summary>
        private UIElement? _container;

        /// <summary>
        /// Defines the _toggleButtons
        /// </summary>
        private readonly List<ToggleButton> _toggleButtons;

        /// <summary>
        /// Defines the _ribbonTabs
        /// </summary>
        private readonly List<RibbonTab> _ribbonTabs;

        #endregion

        #region Constructors

        /// <summary>
        /// Initializes a new instance of the <see cref="NavigationViewService"/> class.
        /// </summary>
        /// <param name="navigationService">The navigationService<see cref="INavigationService"/></param>
        public NavigationViewService(INavigationService navigationService)
        {
            _navigationService = navigationService;
            _toggleButtons = new List<ToggleButton>();
            _ribbonTabs = new List<RibbonTab>();
        }

        #endregion

        #region Methods

        /// <summary>
        /// Defines the Initialize
        /// </summary>
        /// <param name="navigationContainer">The navigationContainer<see cref="object"/></param>
        /// <exception cref="System.InvalidOperationException"></exception>
        public void Initialize(object navigationContainer)
        {
            // The container is scanned once here, so tabs or buttons added afterwards are not
            // tracked until Initialize is called again.
            _container = navigationContainer as UIElement ?? throw new System.InvalidOperationException("Invalid navigation view type");

            // Lists are cleared, but handlers from an earlier Initialize are not removed, so
            // UnregisterEvents should come first to avoid double subscriptions.
            _toggleButtons.Clear();
            _ribbonTabs.Clear();

            FindNavigableElements(_container);

            foreach (var toggleButton in _toggleButtons)
            {
                toggleButton.Checked += OnToggleButtonChecked;
            }

            if (_container is Selector selector)
            {
                selector.SelectionChanged += OnSelectionChanged;
            }

            _navigationService.Navigated += OnNavigated;
        }

        /// <summary>
        /// Defines the OnToggleButtonChecked
        /// </summary>
        /// <param name="sender">The sender<see cref="object"/></param>
        /// <param name="e">The e<see cref="RoutedEventArgs"/></param>
        private void OnToggleButtonChecked(object sender, RoutedEventArgs e)
        {
            if (sender is ToggleButton toggleButton)
            {
                var type = NavigationHelper.GetNavigateTo(toggleButton);
                if (type != null)
                {
                    NavigateToViewModel(type);
                }
            }
        }

        /// <summary>
        /// Defines the OnSelectionChanged
        /// </summary>
        /// <param name="sender">The sender<see cref="object"/></param>
        /// <param name="e">The e<see cref="SelectionChangedEventArgs"/></param>
        private void OnSelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // Nur direkte Selection-Änderungen am Container behandeln (z. B. RibbonTab wird
            // aktiviert). Änderungen aus untergeordneten Selectoren (Inhalte wie TabControl
            // innerhalb einer anderen Ribbon-Seite) sollen nicht fälschlich als Navigationsziel
            // interpretiert werden.
            if (!ReferenceEquals(e.OriginalSource, _container))
            {
                return;
            }

            // Only the first added item counts, and it must be a RibbonTab with a NavigateTo
            // value.
            if (e.AddedItems.Count > 0 && e.AddedItems[0] is RibbonTab tab)
            {
                var type = NavigationHelper.GetNavigateTo(tab);
                if (type != null)
                {
                    NavigateToViewModel(type);
                }
            }
        }

        /// <summary>
        /// Defines the NavigateToViewModel
        /// </summary>
        /// <param name="viewModelTypeName">The viewModelTypeName<see cref="string"/></param>
        private void NavigateToViewModel(string viewModelTypeName)
        {
            // AQN = Assembly Qualified Name
            var viewModelType = System.Type.GetType(viewModelTypeName);

            if (viewModelType == null)
            {
                // Assembly.GetType needs the full name, so a short name (as accepted by
                // IsTargetOf) is matched against the type names of the loaded assemblies.
                var type = System.AppDomain.CurrentDomain.GetAssemblies()
                    .Select(assembly => assembly.GetType(viewModelTypeName))
                    .FirstOrDefault(type => type != null)
                    ?? System.AppDomain.CurrentDomain.GetAssemblies()
                    .SelectMany(GetLoadableTypes)
                    .FirstOrDefault(t => t.Name == viewModelTypeName);

                if (type != null)
                {
                    _navigationService.NavigateTo(type);
                    return;
                }
                System.Console.WriteLine("Konnte Typ " + viewModelTypeName + " nicht auflösen.");
                return;
            }

            _navigationService.NavigateTo(viewModelType);
        }

        /// <summary>
        /// Liefert die ladbaren Typen einer Assembly.
        /// </summary>
        /// <param name="assembly">The assembly<see cref="System.Reflection.Assembly"/></param>
        /// <returns>The loadable types</returns>
        private static IEnumerable<System.Type> GetLoadableTypes(System.Reflection.Assembly assembly)
        {
            try
            {
                return assembly.GetTypes();
            }
            catch (System.Reflection.ReflectionTypeLoadException ex)
            {
                return ex.Types.OfType<System.Type>();
            }
        }

        /// <summary>
        /// Defines the OnNavigated
        /// </summary>
        /// <param name="sender">The sender<see cref="object?"/></param>
        /// <param name="e">The e<see cref="NavigatedEventArgs"/></param>
        private void OnNavigated(object? sender, NavigatedEventArgs e)
        {
            // Only the first button whose target matches is checked.
            var toggleButton = _toggleButtons.FirstOrDefault(tb => IsTargetOf(NavigationHelper.GetNavigateTo(tb), e.ViewModelType));
            if (toggleButton != null)
            {
                // The handler is detached around the change, or checking the button would start a
                // second navigation to the page already shown.
                toggleButton.Checked -= OnToggleButtonChecked;
                toggleButton.IsChecked = true;
                toggleButton.Checked += OnToggleButtonChecked;
            }

            // Zuerst einen für den ViewModelType konfigurierten RibbonTab suchen, sonst den
            // Eltern-Tab des passenden ToggleButtons verwenden.
            var tab = _ribbonTabs.FirstOrDefault(t => IsTargetOf(NavigationHelper.GetNavigateTo(t), e.ViewModelType))
                      ?? FindParentTab(toggleButton);

            if (tab != null && !tab.IsSelected && _container is Selector selector)
            {
                // The handler is detached for the same reason, so selecting the tab does not
                // navigate again.
                selector.SelectionChanged -= OnSelectionChanged;
                tab.IsSelected = true;
                selector.SelectionChanged += OnSelectionChanged;
            }
        }

        /// <summary>
        /// Defines the NavigateTo
        /// </summary>
        /// <param name="viewModelType">The viewModelType<see cref="System.Type"/></param>
        /// <returns>The <see cref="bool"/></returns>
        public bool NavigateTo(System.Type viewModelType)
        {
            System.ArgumentNullException.ThrowIfNull(viewModelType);

            // Passenden RibbonTab suchen (direkt konfiguriert oder Eltern-Tab des passenden
            // ToggleButtons) und ihn selektieren, falls er noch nicht aktiv ist.
            var toggleButton = _toggleButtons.FirstOrDefault(tb => IsTargetOf(NavigationHelper.GetNavigateTo(tb), viewModelType));
            var tab = _ribbonTabs.FirstOrDefault(t => IsTargetOf(NavigationHelper.GetNavigateTo(t), viewModelType))
                      ?? FindParentTab(toggleButton);

            if (tab != null && !tab.IsSelected && _container is Selector)
            {
                // Here SelectionChanged stays attached on purpose, because a tab with its own
                // target is expected to start the navigation through it.
                tab.IsSelected = true;

                // Wurde der Tab über sein eigenes Ziel konfiguriert, übernimmt der Selector-Handler
                // (SelectionChanged) die Navigation. In diesem Fall nicht erneut navigieren.
                if (IsTargetOf(NavigationHelper.GetNavigateTo(tab), viewModelType))
                {
                    // Returns true without knowing whether the handler's navigation succeeded.
                    return true;
                }
            }

            // Reached for tabs that only contain the matching button, or when no tab is found;
            // this returns whatever the navigation service returns.
            return _navigationService.NavigateTo(viewModelType);
        }

        /// <summary>
        /// Prüft, ob eine konfigurierte Navigations-Ziel-Zeichenkette das gegebene ViewModel
        /// adressiert. Akzeptiert sowohl den vollqualifizierten Typnamen (<c>Type.FullName</c>)
        /// als auch den kurzen Typnamen (<c>Type.Name</c>), um beide gängigen Konfigurationsstile
        /// abzudecken.
        /// </summary>
        /// <param name="targetTypeName">Konfigurierter Navigationswert oder <c>null</c>.</param>
        /// <param name="viewModelType">Zu prüfender ViewModel-Typ.</param>
        /// <returns><c>true</c>, wenn das Ziel passt; sonst <c>false</c>.</returns>
        private static bool IsTargetOf(string? targetTypeName, System.Type viewModelType)
        {
            // Example: for a view model named App.ViewModels.HomeViewModel, both
            // "App.ViewModels.HomeViewModel" and "HomeViewModel" match.
            return targetTypeName != null
                && (viewModelType.FullName == targetTypeName || viewModelType.Name == targetTypeName);
        }

        /// <summary>
        /// Sucht im logischen Baum aufwärts nach dem ersten <see cref="RibbonTab"/> ab dem
        /// angegebenen Startpunkt.
        /// </summary>
        /// <param name="element">Startelement (z. B. ein ToggleButton) oder <c>null</c>.</param>
        /// <returns>Der erste gefundene <see cref="RibbonTab"/> oder <c>null</c>.</returns>
        private static RibbonTab? FindParentTab(DependencyObject? element)
        {
            while (element != null && element is not RibbonTab)
            {
                // Walks the logical tree, so a button that is only inside a template is not traced
                // back to a tab.
                element = LogicalTreeHelper.GetParent(element);
            }
            return element as RibbonTab;
        }

        /// <summary>
        /// Defines the FindNavigableElements
        /// </summary>
        /// <param name="depObj">The depObj<see cref="DependencyObject"/></param>
        private void FindNavigableElements(DependencyObject depObj)
        {
            if (depObj == null)
            {
                return;
            }

            // The walk is recursive, so an element is found at any depth, and an item that is both
            // a button and a tab would be added to both lists.
            foreach (var child in LogicalTreeHelper.GetChildren(depObj))
            {
                if (child is DependencyObject depChildObj)
                {
                    if (depChildObj is ToggleButton tb && NavigationHelper.GetNavigateTo(tb) != null)
                    {
                        _toggleButtons.Add(tb);
                    }

                    if (depChildObj is RibbonTab tab && NavigationHelper.GetNavigateTo(tab) != null)
                    {
                        _ribbonTabs.Add(tab);
                    }

                    FindNavigableElements(depChildObj);
                }
            }
        }

        /// <summary>
        /// Defines the UnregisterEvents
        /// </summary>
        public void UnregisterEvents()
        {
            foreach (var toggleButton in _toggleButtons)
            {
                toggleButton.Checked -= OnToggleButtonChecked;
            }

            if (_container is Selector selector)
            {
                selector.SelectionChanged -= OnSelectionChanged;
            }

            _toggleButtons.Clear();
            _ribbonTabs.Clear();
            _navigationService.Navigated -= OnNavigated;
            // After this, NavigateTo finds no tabs or buttons and goes straight to the navigation
            // service.
            _container = null;
        }

        /// <summary>
        /// Defines the GetSelectedItem
        /// </summary>
        /// <param name="viewModelType">The viewModelType<see cref="System.Type"/></param>
        /// <returns>The <see cref="object?"/></returns>
        public object? GetSelectedItem(System.Type viewModelType)
        {
            System.ArgumentNullException.ThrowIfNull(viewModelType);

            // Toggle buttons are searched before tabs, so a button wins when both target the same
            // view model.
            foreach (var item in _toggleButtons)
            {
                var type = NavigationHelper.GetNavigateTo(item);
                if (type != null)
                {
                    if (viewModelType.FullName == type || viewModelType.Name == type)
                    {
                        return item;
                    }
                }
            }

            foreach (var tab in _ribbonTabs)
            {
                var type = NavigationHelper.GetNavigateTo(tab);
                if (type != null)
                {
                    if (viewModelType.FullName == type || viewModelType.Name == type)
                    {
                        return tab;
                    }
                }
            }

            return null;
        }
        #endregion
    }
}
