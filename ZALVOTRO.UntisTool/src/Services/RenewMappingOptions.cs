/*
 * Settings for MappingService.RenewMapping, defaulting to clearing unused entries without
 * overriding existing ones.
 */
namespace ZALVOTRO.UntisTool.Services;

public sealed class RenewMappingOptions
{
    public bool OverrideExisting { get; set; }
    public bool ClearUnused { get; set; } = true;
}
