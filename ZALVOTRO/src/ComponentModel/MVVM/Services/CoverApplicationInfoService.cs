/*
 * Wraps another application info service and lets each value be overridden one by one. Every
 * getter returns the locally set value when it is not null, and otherwise asks the wrapped service
 * at read time. Nothing is copied at construction, so any property left unset keeps following
 * whatever the wrapped service returns on each read. Assigning null to a property removes its
 * override and brings back the wrapped value.
 */
using ZALVOTRO.Contracts.ComponentModel.MVVM.Services;
using System.Diagnostics.CodeAnalysis;

namespace ZALVOTRO.ComponentModel.MVVM.Services;

/// <summary>
/// Überschreibt einzelne Angaben eines eingebetteten Anwendungsinfo-Dienstes
/// </summary>
public class CoverApplicationInfoService : IApplicationInfoService
{
    /// <summary>
    /// Supplies every value that has no override; it is read on each get and never cached here.
    /// </summary>
    private readonly IApplicationInfoService _nestedApplicationInfoService;

    private string? _description;
    private string? _company;
    private string? _name;
    private string? _product;
    private string? _copyright;
    private string? _trademark;
    private string? _configuration;
    private string? _fileVersion;
    [MaybeNull]
    private Version? _version;
    [MaybeNull]
    private string? _title;
    [MaybeNull]
    private Uri _infoUrl;

    /// <summary>
    /// All overrides start as null, so right after construction every property mirrors the nested
    /// service.
    /// </summary>
    public CoverApplicationInfoService(IApplicationInfoService nestedApplicationInfoService)
    {
        _nestedApplicationInfoService = nestedApplicationInfoService;
    }

    /// <inheritdoc/>
    public string? Description
    {
        get => _description ?? _nestedApplicationInfoService.Description;
        set => _description = value;
    }
    /// <inheritdoc/>
    public string? Company
    {
        get => _company ?? _nestedApplicationInfoService.Company;
        set => _company = value;
    }
    /// <inheritdoc/>
    public string? Name
    {
        get => _name ?? _nestedApplicationInfoService.Name;
        set => _name = value;
    }
    /// <inheritdoc/>
    public string? Product
    {
        get => _product ?? _nestedApplicationInfoService.Product;
        set => _product = value;
    }
    /// <inheritdoc/>
    public string? Copyright
    {
        get => _copyright ?? _nestedApplicationInfoService.Copyright;
        set => _copyright = value;
    }
    /// <inheritdoc/>
    public string? Trademark
    {
        get => _trademark ?? _nestedApplicationInfoService.Trademark;
        set => _trademark = value;
    }
    /// <inheritdoc/>
    public string? Configuration
    {
        get => _configuration ?? _nestedApplicationInfoService.Configuration;
        set => _configuration = value;
    }
    /// <inheritdoc/>
    public string? FileVersion
    {
        get => _fileVersion ?? _nestedApplicationInfoService.FileVersion;
        set => _fileVersion = value;
    }
    /// <inheritdoc/>
    public Version Version
    {
        get => _version ?? _nestedApplicationInfoService.Version;
        set => _version = value;
    }
    /// <inheritdoc/>
    public string? Title
    {
        get => _title ?? _nestedApplicationInfoService.Title;
        set => _title = value;
    }

    /// <inheritdoc/>
    public Uri InfoUrl
    {
        get => _infoUrl ?? _nestedApplicationInfoService.InfoUrl;
        set => _infoUrl = value;
    }
}
