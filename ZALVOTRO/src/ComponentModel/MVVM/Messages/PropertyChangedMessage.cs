namespace ZALVOTRO.ComponentModel.MVVM.Messages;

/// <summary>
/// Provides data about a property that has changed on its sender.
/// </summary>
public class PropertyChangedMessage
{
    /// <summary>
    /// Initializes a new instance of the <see cref="PropertyChangedMessage"/> class.
    /// </summary>
    /// <param name="sender">
    /// The object whose property value has been changed.
    /// </param>
    /// <param name="propertyName">
    /// The name of the property that was changed.
    /// </param>
    public PropertyChangedMessage(object sender, string propertyName)
    {
        // Both values are stored as given without null checks. The message cannot change after
        // construction.
        this.PropertyName = propertyName;

        this.Sender = sender;
    }

    /// <summary>
    /// Gets the name of the property that was changed.
    /// </summary>
    public string PropertyName { get; }

    /// <summary>
    /// Gets the object which sent the message.
    /// </summary>
    public object Sender { get; }
}
