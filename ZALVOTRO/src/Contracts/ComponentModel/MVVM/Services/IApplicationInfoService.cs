/*
 * Read-only application metadata, mostly strings plus a Version and an info Uri; implementations
 * supply the values.
 */
namespace ZALVOTRO.Contracts.ComponentModel.MVVM.Services;

public interface IApplicationInfoService
{
    string Description { get; }
    string Company { get; }
    string Name { get; }
    string Product { get; }
    string Copyright { get; }
    string Trademark { get; }
    string Configuration { get; }
    string FileVersion { get; }
    Version Version { get; }
    string Title { get; }
    Uri InfoUrl { get; }
}
