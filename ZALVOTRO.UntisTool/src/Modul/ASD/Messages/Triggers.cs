/*
 * Message records that request the general, teacher and UVD exports, each carrying an optional
 * parameter.
 */
namespace ZALVOTRO.UntisTool.Modul.ASD.Messages;

public record TriggerExport(object? Parameter);

public record TriggerExportLehrkräfte(object? Parameter);

public record TriggerExportUVD(object? Parameter);
