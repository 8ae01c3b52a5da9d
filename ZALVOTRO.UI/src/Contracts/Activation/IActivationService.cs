/*
 * Contract for running application activation from an untyped activation argument object.
 */
namespace ZALVOTRO.UI.Contracts.Activation;
public interface IActivationService {
    Task ActivateAsync(object activationArgs);
}
