namespace ZALVOTRO.UI.Contracts.Services;

/// <summary>
/// Service for displaying message boxes to the user.
/// </summary>
public interface IMessageBoxService {

    /// <summary>
    /// Displays an information message.
    /// </summary>
    /// <param name="message">The message text.</param>
    /// <param name="caption">Optional caption text.</param>
    Task InformationAsync(string message, string? caption = null);

    /// <summary>
    /// Displays an information message.
    /// </summary>
    /// <param name="message">The message text.</param>
    /// <param name="caption">Optional caption text.</param>
    void Information(string message, string? caption = null);

    /// <summary>
    /// Asks a question and returns a bool result.
    /// </summary>
    /// <param name="message">The message text.</param>
    /// <param name="caption">Optional caption text.</param>
    /// <returns><se>True</se> if the user has been answered with OK, else <se>False</se>.</returns>
    Task<bool> QuestionAsync(string message, string? caption = null);

    /// <summary>
    /// Asks a question and returns a bool result.
    /// </summary>
    /// <param name="message">The message text.</param>
    /// <param name="caption">Optional caption text.</param>
    /// <returns><see langword="True"/> if the user has been answered with OK, else <see langword="False"/>.</returns>
    [Obsolete("Synchrone Rückfragen sind unter WinUI nicht möglich. Bitte QuestionAsync verwenden.")]
    bool Question(string message, string? caption = null);

    /// <summary>
    /// Displays a warning message.
    /// </summary>
    /// <param name="message">The message text.</param>
    /// <param name="caption">Optional caption text.</param>
    Task WarningAsync(string message, string? caption = null);

    /// <summary>
    /// Displays a warning message.
    /// </summary>
    /// <param name="message">The message text.</param>
    /// <param name="caption">Optional caption text.</param>
    void Warning(string message, string? caption = null);
}
