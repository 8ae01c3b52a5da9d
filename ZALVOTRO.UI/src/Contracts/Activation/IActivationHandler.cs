namespace ZALVOTRO.UI.Contracts.Activation;
/// <summary>
/// Provides a mechanism for handling specific activation scenarios for an application.
/// </summary>
public interface IActivationHandler {
    /// <summary>
    /// Asynchronously processes the provided activation arguments to handle application startup, restoration, or reactivation scenarios.
    /// </summary>
    /// <param name="args">An object containing the activation data required to determine and perform the appropriate activation handling. The structure and content of this object depend on the specific activation scenario.</param>
    /// <returns>A task that represents the asynchronous operation of handling the activation.</returns>
    Task HandleAsync(object args);
    /// <summary>
    /// Determines whether the handler can process the specified activation arguments.
    /// </summary>
    /// <param name="args">The arguments object that contains activation parameters to evaluate for handler compatibility.</param>
    /// <returns>true if the handler can process the provided activation arguments; otherwise, false.</returns>
    bool CanHandle(object args);
}
