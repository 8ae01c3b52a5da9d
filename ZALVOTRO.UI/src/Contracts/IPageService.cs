/*
 * Maps a view-model type to a page type or a page instance, and either result may be null.
 */
namespace ZALVOTRO.UI.Contracts;

public interface IPageService {
    object? GetPage(Type viewModelType);
    Type? GetPageType(Type viewModelType);
}
