using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Navigation;
using ZALVOTRO.UI.Contracts;
using ZALVOTRO.UI.Contracts.Navigation;
using ZALVOTRO.UI.Services.Navigation;

namespace ZALVOTRO.UI.Windows.Services.Navigation
{
    /// <summary>
    /// Defines the <see cref="NavigationService" />
    /// </summary>
    public class NavigationService : INavigationService
    {
        #region Fields

        /// <summary>
        /// Defines the _pageService
        /// </summary>
        private IPageService _pageService;

        /// <summary>
        /// Defines the _serviceProvider
        /// </summary>
        private IServiceProvider _serviceProvider;

        /// <summary>
        /// Defines the registery of frames and their corresponding keys
        /// </summary>
        private readonly Dictionary<string, Frame> _registeredFrames;

        /// <summary>
        /// Defines the last navigation parameter for each frame
        /// </summary>
        private readonly Dictionary<string, object?> _lastParameters;

        /// <summary>
        /// Defines the last clearNavigation parameter
        /// </summary>
        private readonly Dictionary<string, bool> _dropHistoryFlags;

        #endregion

        #region Constructors

        /// <summary>
        /// Initializes a new instance of the <see cref="NavigationService"/> class.
        /// </summary>
        /// <param name="pageService">The pageService<see cref="IPageService"/></param>
        /// <param name="serviceProvider">The serviceProvider<see cref="IServiceProvider"/></param>
        public NavigationService(IPageService pageService, IServiceProvider serviceProvider)
        {
            _pageService = pageService;
            _serviceProvider = serviceProvider;

            _registeredFrames = new Dictionary<string, Frame>();
            _lastParameters = new Dictionary<string, object?>();
            _dropHistoryFlags = new Dictionary<string, bool>();
        }

        #endregion

        #region Methods

        /// <summary>
        /// Defines the RegisterFrame
        /// </summary>
        /// <param name="frame">The frame<see cref="object"/></param>
        public void RegisterFrame(object frame)
        {
            this.RegisterFrame(INavigationService.RootFrameKey, frame);
        }

        /// <summary>
        /// Defines the UnregisterFrame
        /// </summary>
        public void UnregisterFrame()
        {
            this.UnregisterFrame(INavigationService.RootFrameKey);
        }

        /// <summary>
        /// Defines the CanGoBack
        /// </summary>
        /// <returns>The <see cref="bool"/></returns>
        public bool CanGoBack()
        {
            return this.CanGoBack(INavigationService.RootFrameKey);
        }

        /// <summary>
        /// Defines the GoBack
        /// </summary>
        /// <returns>The <see cref="bool"/></returns>
        public bool GoBack()
        {
            return this.GoBack(INavigationService.RootFrameKey);
        }

        /// <summary>
        /// Defines the NavigateTo
        /// </summary>
        /// <param name="viewModelType">The viewModelType<see cref="Type"/></param>
        /// <param name="parameter">The parameter<see cref="object"/></param>
        /// <param name="clearNavigation">The clearNavigation<see cref="bool"/></param>
        /// <returns>The <see cref="bool"/></returns>
        public bool NavigateTo(Type viewModelType, object? parameter = null, bool clearNavigation = false)
        {
            return this.NavigateTo(INavigationService.RootFrameKey, viewModelType, parameter, clearNavigation);
        }

        /// <summary>
        /// Defines the NavigateTo
        /// </summary>
        /// <param name="parameter">The parameter<see cref="object"/></param>
        /// <param name="clearNavigation">The clearNavigation<see cref="bool"/></param>
        /// <typeparam name="TViewModel">The TViewModel<see cref="class"/></typeparam>
        /// <returns>The <see cref="bool"/></returns>
        public bool NavigateTo<TViewModel>(object? parameter = null, bool clearNavigation = false) where TViewModel : class
        {
            return this.NavigateTo(INavigationService.RootFrameKey, typeof(TViewModel), parameter, clearNavigation);
        }

        /// <summary>
        /// Defines the CleanNavigation
        /// </summary>
        public void CleanNavigation()
        {
            this.CleanNavigation(INavigationService.RootFrameKey);
        }

        /// <summary>
        /// Defines the GetFrame
        /// </summary>
        /// <returns>The <see cref="object?"/></returns>
        public object? GetFrame()
        {
            return this.GetFrame(INavigationService.RootFrameKey);
        }

        /// <summary>
        /// Defines the Navigated
        /// </summary>
        public event EventHandler<NavigatedEventArgs>? Navigated;

        /// <summary>
        /// Defines the RegisterFrame
        /// </summary>
        /// <param name="key">The key<see cref="string"/></param>
        /// <param name="frame">The frame<see cref="object"/></param>
        /// <exception cref="ArgumentNullException"></exception>
        /// <exception cref="ArgumentException"></exception>
        public void RegisterFrame(string key, object frame)
        {
            ArgumentNullException.ThrowIfNull(frame);

            if (frame is not Frame navigationFrame)
            {
                throw new ArgumentException("Das Steuerelement muss vom Typ System.Windows.Controls.Frame sein.", nameof(frame));
            }

            // Registering an existing key replaces its frame and resets its parameter and clear
            // flag, but the old frame keeps its Navigated handler attached.
            _registeredFrames[key] = navigationFrame;
            _lastParameters[key] = null;
            _dropHistoryFlags[key] = false;

            // The handler is how a queued history clear and the navigated-to notifications reach a
            // frame, so a frame navigated without it gets neither.
            navigationFrame.Navigated += OnFrameNavigated;
        }

        /// <summary>
        /// Defines the UnregisterFrame
        /// </summary>
        /// <param name="key">The key<see cref="string"/></param>
        public void UnregisterFrame(string key)
        {
            // Unknown keys are ignored; removing the handler here keeps the service from reacting
            // to a frame that is no longer registered.
            if (_registeredFrames.Remove(key, out var frame))
            {
                frame.Navigated -= OnFrameNavigated;

                _lastParameters.Remove(key);
                _dropHistoryFlags.Remove(key);
            }
        }

        /// <summary>
        /// Defines the GetFrame
        /// </summary>
        /// <param name="frameKey">The frameKey<see cref="string"/></param>
        /// <returns>The <see cref="object?"/></returns>
        public object? GetFrame(string frameKey)
        {
            if (!_registeredFrames.TryGetValue(frameKey, out var frame))
            {
                return null;
            }

            return frame;
        }

        /// <summary>
        /// Defines the CanGoBack
        /// </summary>
        /// <param name="frameKey">The frameKey<see cref="string"/></param>
        /// <returns>The <see cref="bool"/></returns>
        public bool CanGoBack(string frameKey)
        {
            // An unregistered key reports false instead of throwing, matching GoBack.
            return _registeredFrames.TryGetValue(frameKey, out var frame) && frame.CanGoBack;
        }

        /// <summary>
        /// Defines the GoBack
        /// </summary>
        /// <param name="frameKey">The frameKey<see cref="string"/></param>
        /// <returns>The <see cref="bool"/></returns>
        public bool GoBack(string frameKey)
        {
            if (_registeredFrames.TryGetValue(frameKey, out var frame) && frame.CanGoBack)
            {
                // The outgoing page and view model are told before GoBack, because once the frame
                // has moved on, Content may already be the previous page.
                NotifyNavigatedFrom(frame.Content);
                frame.GoBack();
                return true;
            }

            return false;
        }

        /// <summary>
        /// Defines the NavigateTo
        /// </summary>
        /// <param name="frameKey">The frameKey<see cref="string"/></param>
        /// <param name="viewModelType">The viewModelType<see cref="Type"/></param>
        /// <param name="parameter">The parameter<see cref="object"/></param>
        /// <param name="clearNavigation">The clearNavigation<see cref="bool"/></param>
        /// <returns>The <see cref="bool"/></returns>
        /// <exception cref="ArgumentException"></exception>
        /// <exception cref="InvalidOperationException"></exception>
        public bool NavigateTo(string frameKey, Type viewModelType, object? parameter = null, bool clearNavigation = false)
        {
            // Unlike the query methods, navigating with an unknown key throws, so a mistyped
            // region name fails loudly.
            if (!_registeredFrames.TryGetValue(frameKey, out var frame))
            {
                throw new ArgumentException($"Frame für den FrameKey {frameKey} nicht gefunden!");
            }

            ArgumentNullException.ThrowIfNull(viewModelType);

            var pageType = _pageService.GetPageType(viewModelType);
            if (pageType == null)
            {
                throw new ArgumentException($"Für das ViewModel {viewModelType.Name} ist keine Page im IPageService registriert!");
            }

            // Skip if same VM & params
            if (frame.Content is FrameworkElement fe && fe.DataContext?.GetType() == viewModelType)
            {
                // Only a repeat of the same view model type with an Equals-equal parameter is
                // skipped; the same type with a new parameter still builds a fresh page and view
                // model.
                if (_lastParameters.TryGetValue(frameKey, out var lastParam) && Equals(lastParam, parameter))
                {
                    return false;
                }
            }

            // The outgoing side is notified before the new view model is resolved, so it is told
            // even if resolution then throws.
            NotifyNavigatedFrom(frame.Content);

            // Set the clean flag to be applied after navigation is successful
            _dropHistoryFlags[frameKey] = clearNavigation;

            // The view model must come from the container; the page may fall back to Activator,
            // which needs a public parameterless constructor.
            var viewModel = _serviceProvider.GetService(viewModelType)
                ?? throw new InvalidOperationException($"Das ViewModel {viewModelType.Name} konnte nicht aus dem DI-Container aufgelöst werden.");

            var page = _serviceProvider.GetService(pageType) ?? Activator.CreateInstance(pageType)
                ?? throw new InvalidOperationException($"Die Page {pageType.Name} konnte nicht erstellt werden.");

            if (page is FrameworkElement frameworkElement)
            {
                frameworkElement.DataContext = viewModel;
            }

            // Frame.Navigate passes the parameter as ExtraData, which OnFrameNavigated later hands
            // to OnNavigatedTo and the Navigated event.
            bool success = frame.Navigate(page, parameter);

            if (success)
            {
                // The parameter is stored only on success, so a failed navigation does not block a
                // later retry with the same value.
                _lastParameters[frameKey] = parameter;
            }

            return success;
        }

        /// <summary>
        /// Defines the CleanNavigation
        /// </summary>
        /// <param name="frameKey">The frameKey<see cref="string"/></param>
        public void CleanNavigation(string frameKey)
        {
            if (_registeredFrames.TryGetValue(frameKey, out var frame))
            {
                // Only back entries are removed; the page currently shown stays.
                while (frame.CanGoBack)
                {
                    frame.RemoveBackEntry();
                }
            }
        }

        // Handle framework navigated event to notify page and ViewModel of navigation
        /// <summary>
        /// Defines the OnFrameNavigated
        /// </summary>
        /// <param name="sender">The sender<see cref="object"/></param>
        /// <param name="e">The e<see cref="NavigationEventArgs"/></param>
        private void OnFrameNavigated(object sender, NavigationEventArgs e)
        {
            if (sender is not Frame frame)
            {
                return;
            }

            // Finde den Key für dieses Frame
            var frameKeyEntry = _registeredFrames.FirstOrDefault(x => x.Value == frame);
            // A frame that is not registered matches nothing, and FirstOrDefault then returns the
            // default pair with a null key, which this test detects.
            if (frameKeyEntry.Equals(default(KeyValuePair<string, Frame>)))
            {
                return;
            }

            var frameKey = frameKeyEntry.Key;

            // Handle CleanNavigation if flag was set
            if (_dropHistoryFlags.TryGetValue(frameKey, out var shouldClean) && shouldClean)
            {
                // Clearing runs here, after the new page is in the journal, so the page that was
                // just left is removed as well; clearing before Navigate would leave it behind.
                CleanNavigation(frameKey);
                // The flag is one-shot, so later back or forward navigations keep their history.
                _dropHistoryFlags[frameKey] = false;
            }

            object? viewModel = null;
            if (frame.Content is FrameworkElement fe)
            {
                viewModel = fe.DataContext;
            }

            // Notify the INavigationAware page and ViewModel of navigation
#pragma warning disable CS8604 // Mögliches Nulldereferenzierungsargument.
            NotifyNavigatedTo(frame.Content, e.ExtraData);
#pragma warning restore CS8604 // Mögliches Nulldereferenzierungsargument.

            // Explizites Auslösen des Navigated-Events nach erfolgreicher Navigation,
            // damit abhängige Services korrekt reagieren, auch wenn die Navigation
            // zwischen denselben ViewModel/Page-Typen erfolgt.
            if (viewModel != null && frame.Content != null)
            {
                // Raised only when the new content has a DataContext, so pages without a view
                // model never sync ribbon tabs or toggle buttons.
                var args = new NavigatedEventArgs(
                    viewModel.GetType(),
                    frame.Content.GetType(),
                    e.ExtraData);
                Navigated?.Invoke(this, args);
            }
        }

        /// <summary>
        /// Defines the NotifyNavigatedFrom
        /// </summary>
        /// <param name="content">The content<see cref="object?"/></param>
        private static void NotifyNavigatedFrom(object? content)
        {
            if (content is INavigationAware navigationAwarePage)
            {
                navigationAwarePage.OnNavigatedFrom();
            }

            if (content is FrameworkElement fe && fe.DataContext is INavigationAware navigationAwareViewModel)
            {
                // When a page is its own DataContext, this stops it being told twice.
                if (content != navigationAwareViewModel)
                {
                    navigationAwareViewModel.OnNavigatedFrom();
                }
            }
        }

        /// <summary>
        /// Defines the NotifyNavigatedTo
        /// </summary>
        /// <param name="content">The content<see cref="object?"/></param>
        /// <param name="parameter">The parameter<see cref="object"/></param>
        private static void NotifyNavigatedTo(object? content, object parameter)
        {
            // The view model is told first and the page second, the reverse of
            // NotifyNavigatedFrom.
            if (content is FrameworkElement fe && fe.DataContext is INavigationAware navigationAwareViewModel)
            {
                navigationAwareViewModel.OnNavigatedTo(parameter);
            }

            if (content is INavigationAware navigationAwarePage)
            {
                // As in NotifyNavigatedFrom, a page that is its own DataContext was already told
                // above, so it is not notified again.
                if (content is not FrameworkElement frameworkElement || frameworkElement.DataContext != navigationAwarePage)
                {
                    navigationAwarePage.OnNavigatedTo(parameter);
                }
            }
        }

        /// <summary>
        /// Defines the NavigateNowhere
        /// </summary>
        public void NavigateNowhere()
        {
            // Only the root frame is emptied; no journal entry or Navigated event comes from this,
            // and the stored last parameter is left unchanged.
            if (GetFrame() is Frame frame)
            {
                // Notify current page/viewmodel that it is being navigated away from
                NotifyNavigatedFrom(frame.Content);

                // Set Content to null to show an empty frame without breaking the VisualTree
                frame.Content = null;
            }
        }

        #endregion
    }
}
