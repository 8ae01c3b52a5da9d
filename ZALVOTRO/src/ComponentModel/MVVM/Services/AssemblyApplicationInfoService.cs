/*
 * Reads application metadata from the entry assembly's attributes on every property read, and
 * caches only the info URL. Text properties go through GetEntryAssemblyAttribute, which turns a
 * missing entry assembly or missing attribute into an empty string. Name and Version use the
 * assembly name instead and fall back to an empty string and 0.0.0.0. InfoUrl comes from an
 * assembly metadata entry looked up by key, is built on first read and can be replaced through its
 * setter.
 */
using ZALVOTRO.Contracts.ComponentModel.MVVM.Services;
using System.Diagnostics.CodeAnalysis;
using System.Reflection;

namespace ZALVOTRO.ComponentModel.MVVM.Services;

public class AssemblyApplicationInfoService
    : IApplicationInfoService
{
    [MaybeNull]
    private Uri _infoUrl;


    private static string? GetAssemblyAttribute<T>(Assembly? assembly, Func<T, string?> value)
        where T : Attribute
    {
        // Null when either the assembly or an attribute of type T is absent; the selector only
        // runs on a found attribute.
        T? attribute = assembly?.GetCustomAttribute<T>();
        return attribute is null ? null : value(attribute);
    }

    private static string GetEntryAssemblyAttribute<T>(Func<T, string?> value)
        where T : Attribute
    {
        return GetAssemblyAttribute(Assembly.GetEntryAssembly(), value) ?? "";
    }

    private static string? GetEntryAssemblyMetadata(string key)
    {
        Assembly? assembly = Assembly.GetEntryAssembly();

        if (assembly is null)
            return null;

        // The key match ignores case, so a differently cased key still matches; if several entries
        // match, the first one wins.
        return assembly
            .GetCustomAttributes<AssemblyMetadataAttribute>()
            .FirstOrDefault(a => string.Equals(a.Key, key, StringComparison.OrdinalIgnoreCase))
            ?.Value;
    }

    /// <inheritdoc/>
    public string? Description => GetEntryAssemblyAttribute<AssemblyDescriptionAttribute>(a => a.Description);

    /// <inheritdoc/>
    public string? Company => GetEntryAssemblyAttribute<AssemblyCompanyAttribute>(a => a.Company);

    /// <inheritdoc/>
    public string? Name => Assembly.GetEntryAssembly()?.GetName().Name ?? string.Empty;

    /// <inheritdoc/>
    public string? Product => GetEntryAssemblyAttribute<AssemblyProductAttribute>(a => a.Product);

    /// <inheritdoc/>
    public string? Copyright => GetEntryAssemblyAttribute<AssemblyCopyrightAttribute>(a => a.Copyright);

    /// <inheritdoc/>
    public string? Trademark => GetEntryAssemblyAttribute<AssemblyTrademarkAttribute>(a => a.Trademark);

    /// <inheritdoc/>
    public string? Configuration => GetEntryAssemblyAttribute<AssemblyConfigurationAttribute>(a => a.Configuration);

    /// <inheritdoc/>
    public string? FileVersion => GetEntryAssemblyAttribute<AssemblyFileVersionAttribute>(a => a.Version);

    /// <inheritdoc/>
    public Version Version => Assembly.GetEntryAssembly()?.GetName().Version ?? new(0, 0, 0, 0);

    /// <inheritdoc/>
    public string? Title => GetEntryAssemblyAttribute<AssemblyTitleAttribute>(a => a.Title);

    /// <inheritdoc/>
    public Uri InfoUrl
    {
        // The lookup runs only while the field is null, so later reads return the built or
        // assigned Uri as is; assigning null makes the next read build it again.
        get => _infoUrl ??= new Uri(GetEntryAssemblyMetadata("Application_InfoUrl") ?? "https://www.vendor.example");
        set => _infoUrl = value;
    }
}
