using System.Windows;
using Microsoft.Extensions.DependencyInjection;

namespace ZALVOTRO.UI.Windows.Extensions
{
    /// <summary>
    /// Defines the <see cref="WindowServiceCollectionExtensions" />
    /// </summary>
    public static class WindowServiceCollectionExtensions
    {
        #region Methods

        /// <summary>
        /// Defines the AddWindow
        /// </summary>
        /// <param name="services">The services<see cref="IServiceCollection"/></param>
        /// <typeparam name="TViewModel">The TViewModel<see cref="class"/></typeparam>
        /// <typeparam name="TWindow">The TWindow<see cref="Window"/></typeparam>
        /// <returns>The <see cref="IServiceCollection"/></returns>
        public static IServiceCollection AddWindow<TViewModel, TWindow>(this IServiceCollection services)
            where TViewModel : class
            where TWindow : Window
        {
            // Both the view model and the window are transient, so each resolve gives a new
            // instance.
            services.AddTransient<TViewModel>();

            services.AddTransient<TWindow>();

            // Each call adds another WindowMapping singleton, so registering the same view model
            // twice leaves two mappings.
            services.AddSingleton(new WindowMapping(typeof(TViewModel), typeof(TWindow)));

            return services;
        }

        #endregion
    }
}
