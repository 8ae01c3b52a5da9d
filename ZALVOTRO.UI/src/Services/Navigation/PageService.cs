/*
 * Registry from view-model types to page types, with pages resolved through the
 * dependency-injection container. Subclasses register pairs through Configure. GetPage then looks
 * up the page type and asks the service provider for an instance of it.
 */
using System.ComponentModel;
using ZALVOTRO.UI.Contracts;

namespace ZALVOTRO.UI.Services.Navigation;
public class PageService<TPage> : IPageService {
    private readonly Dictionary<Type, Type> _pages;

    public PageService(IServiceProvider serviceProvider) {
        this.serviceProvider = serviceProvider;

        _pages = [];
    }

    public object? GetPage(Type viewModelType) {
        var pageType = GetPageType(viewModelType);
        // Returns null both when no mapping exists and when the provider has no registration for
        // the page type.
        return pageType is null ? null : this.serviceProvider.GetService(pageType);
    }

    public Type? GetPageType(Type viewModelType) {
        // TryGetValue leaves pageType null on a miss, so an unknown view model yields null.
        _ = _pages.TryGetValue(viewModelType, out var pageType);
        return pageType;
    }

    private readonly IServiceProvider serviceProvider;

    /// <summary>
    /// A second registration for the same view model throws ArgumentException instead of replacing
    /// the earlier page.
    /// </summary>
    protected void Configure<TViewModel, TView>()
        where TViewModel : INotifyPropertyChanged {
        lock (_pages) {
            var viewModelType = typeof(TViewModel);
            var viewType = typeof(TView);

            if (_pages.ContainsKey(viewModelType))
                throw new ArgumentException($"Das ViewModel {viewModelType.Name} ist bereits für eine Page registriert.");

            _pages.Add(viewModelType, viewType);
        }
    }
}
