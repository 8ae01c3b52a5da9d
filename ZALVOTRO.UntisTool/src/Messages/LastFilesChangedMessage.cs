/*
 * Empty record that carries no data and acts only as a signal.
 */
namespace ZALVOTRO.UntisTool.Messages;
public record LastFilesChangedMessage();
