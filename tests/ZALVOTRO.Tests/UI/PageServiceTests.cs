/*
 * Checks the view-model-to-page mapping of PageService using throwaway types. The test subclass
 * maps ListViewModel to GridPage in its constructor, and the provider registers GridPage as a
 * singleton. GetPage resolves the mapped page from the container, so it returns that same
 * instance, while a view model with no mapping gives null.
 */
using System.ComponentModel;
using Microsoft.Extensions.DependencyInjection;
using ZALVOTRO.UI.Services.Navigation;

namespace ZALVOTRO.Tests.UI;

public class PageServiceTests
{
    private sealed class ListViewModel : INotifyPropertyChanged
    {
        /// <summary>
        /// The events do nothing, because these classes only need to implement
        /// INotifyPropertyChanged to serve as view model keys.
        /// </summary>
        public event PropertyChangedEventHandler? PropertyChanged { add { } remove { } }
    }

    private sealed class StartViewModel : INotifyPropertyChanged
    {
        public event PropertyChangedEventHandler? PropertyChanged { add { } remove { } }
    }

    private sealed class GridPage;

    /// <summary>Configured like ZALVOTRO.UntisTool.WPF's PageService.</summary>
    private sealed class TestPageService : PageService<object>
    {
        public TestPageService(IServiceProvider serviceProvider) : base(serviceProvider)
        {
            Configure<ListViewModel, GridPage>();
        }
    }

    [Fact]
    public void GetPage_ReturnsThePageFromTheContainer_AndNullForAnUnmappedViewModel()
    {
        var provider = new ServiceCollection().AddSingleton<GridPage>().BuildServiceProvider();
        var pageService = new TestPageService(provider);

        Assert.Same(provider.GetRequiredService<GridPage>(), pageService.GetPage(typeof(ListViewModel)));
        Assert.Equal(typeof(GridPage), pageService.GetPageType(typeof(ListViewModel)));
        Assert.Null(pageService.GetPage(typeof(StartViewModel)));
    }
}
