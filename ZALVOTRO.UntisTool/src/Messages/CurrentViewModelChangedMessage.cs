using ZALVOTRO.UntisTool.ViewModels;

namespace ZALVOTRO.UntisTool.Messages;

/* Wird gesendet, wenn der Shell auf einen neuen VM navigiert hat */
public sealed class CurrentViewModelChangedMessage
{
    /// <summary>
    /// The message carries no data, so one shared instance is enough.
    /// </summary>
    public static readonly CurrentViewModelChangedMessage Empty = new();
}
