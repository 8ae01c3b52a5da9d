/*
 * Minimal frame abstraction with back-navigation availability and a single back step.
 */
namespace ZALVOTRO.UI.Contracts.Navigation;
public interface IFrame {
    bool CanGoBack { get; set; }

    void GoBack();
}
