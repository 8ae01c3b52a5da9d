using System.Windows;

namespace ZALVOTRO.UI.Windows.Helpers
{
    /// <summary>
    /// Defines the <see cref="NavigationHelper" />
    /// </summary>
    public static class NavigationHelper
    {
        #region Fields

        /// <summary>
        /// Defines the NavigateToProperty
        /// </summary>
        public static readonly DependencyProperty NavigateToProperty =
            DependencyProperty.RegisterAttached(
                "NavigateTo",
                typeof(string),
                typeof(NavigationHelper),
                new PropertyMetadata(null));

        #endregion

        #region Methods

        /// <summary>
        /// Defines the GetNavigateTo
        /// </summary>
        /// <param name="item">The item<see cref="DependencyObject"/></param>
        /// <returns>The <see cref="string"/></returns>
        public static string GetNavigateTo(DependencyObject item)
        {
            System.ArgumentNullException.ThrowIfNull(item);

            // Returns null for elements that have not set it, since the default is null; callers
            // rely on that to skip them.
            return (string)item.GetValue(NavigateToProperty);
        }

        /// <summary>
        /// Defines the SetNavigateTo
        /// </summary>
        /// <param name="item">The item<see cref="DependencyObject"/></param>
        /// <param name="value">The value<see cref="string"/></param>
        public static void SetNavigateTo(DependencyObject item, string value)
        {
            System.ArgumentNullException.ThrowIfNull(item);
            item.SetValue(NavigateToProperty, value);
        }

        #endregion
    }
}
