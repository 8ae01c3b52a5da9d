/*
 * Reads product metadata from the attributes of the entry assembly, returning an empty string when
 * an attribute is absent. Offers command-line lookups for switches written as /name and parameters
 * written as /name=value. The class is marked obsolete with error set to true, so any use from
 * outside it fails to compile. Title caches its first lookup in a static field, and the setter can
 * overwrite it.
 */
namespace ZALVOTRO.Core;

using System.Diagnostics.CodeAnalysis;
using System.Reflection;

[Obsolete("IApplicationService nutzen (falls möglich)!", error: true)]
public static class Product
{
    [MaybeNull]
    static private string? _title;

    static string? GetAssemblyAttribute<T>(Assembly assembly, Func<T, string> value) where T : Attribute
    {
        T? attribute = (T?)Attribute.GetCustomAttribute(assembly, typeof(T));
        if (attribute is not null)
            return value(attribute);
        else
            return null;
    }

    /// <summary>
    /// Maps an absent attribute to an empty string, so the metadata properties built on this never
    /// return null.
    /// </summary>
    static string GetEntryAssemblyAttribute<T>(Func<T, string> value) where T : Attribute =>
        GetAssemblyAttribute<T>(Assembly.GetEntryAssembly()!, value) ?? "";

    public static string Description
    {
        get
        {
            return GetEntryAssemblyAttribute<AssemblyDescriptionAttribute>(
                (AssemblyDescriptionAttribute a) => a.Description);
        }
    }

    public static string Company
    {
        get
        {
            return GetEntryAssemblyAttribute<AssemblyCompanyAttribute>(
                (AssemblyCompanyAttribute a) => a.Company);
        }
    }

    public static string Name => Assembly.GetEntryAssembly()!.GetName().Name!;

    public static string ProductName
    {
        get
        {
            return GetEntryAssemblyAttribute<AssemblyProductAttribute>(
                (AssemblyProductAttribute a) => a.Product);
        }
    }

    public static string Copyright
    {
        get
        {
            return GetEntryAssemblyAttribute<AssemblyCopyrightAttribute>(
                (AssemblyCopyrightAttribute a) => a.Copyright);
        }
    }

    public static string Trademark
    {
        get
        {
            return GetEntryAssemblyAttribute<AssemblyTrademarkAttribute>(
                (AssemblyTrademarkAttribute a) => a.Trademark);
        }
    }

    public static string Configuration
    {
        get
        {
            return GetEntryAssemblyAttribute<AssemblyConfigurationAttribute>(
                (AssemblyConfigurationAttribute a) => a.Configuration);
        }
    }

    public static string FileVersion
    {
        get
        {
            return GetEntryAssemblyAttribute<AssemblyFileVersionAttribute>(
                (AssemblyFileVersionAttribute a) => a.Version);
        }
    }

    public static Version Version => Assembly.GetEntryAssembly()!.GetName().Version!;

    public static string Title
    {
        get
        {
            // The first read resolves and stores the title; later reads, and any value assigned
            // through the setter, skip the lookup. Assigning null makes the next read resolve
            // again.
            if (_title is null)
            {
                _title = GetEntryAssemblyAttribute<AssemblyTitleAttribute>(
                    (AssemblyTitleAttribute a) => a.Title);

                // Without a title attribute, or with an empty one, falls back to the executing
                // assembly's CodeBase file name without extension, or to <unknown> if that is
                // null.
                if (string.IsNullOrEmpty(_title))
                    _title = Path.GetFileNameWithoutExtension(Assembly.GetExecutingAssembly().CodeBase) ?? "<unknown>";
            }

            return _title;
        }
        set
        {
            _title = value;
        }
    }

    public static string ApplicationFile(this AppDomain appDomain, string fileName)
    {
        ArgumentNullException.ThrowIfNull(appDomain);

        if (fileName is null)
            throw new ArgumentNullException(nameof(fileName));

        // When BaseDirectory ends in a separator, GetDirectoryName returns that directory itself,
        // so app\ with x.cfg gives app\x.cfg.
        return Path.Combine(Path.GetDirectoryName(appDomain.BaseDirectory)!, fileName);
    }

    public static bool HasSwitch(string @switch, bool caseSensitive)
    {
        @switch = "/" + @switch;
        // Matches whole arguments only, so "/v" does not match "/verbose". The program name, which
        // GetCommandLineArgs returns first, is checked too.
        foreach (string arg in Environment.GetCommandLineArgs())
        {
            if (caseSensitive ? arg == @switch : arg.Equals(@switch, StringComparison.OrdinalIgnoreCase))
                return true;
        }

        return false;
    }

    public static bool GetParameter(string name, out string value, bool ignoreCase = true)
    {
        name = "/" + name + "=";
        StringComparison comparison = ignoreCase ? StringComparison.OrdinalIgnoreCase : StringComparison.Ordinal;
        foreach (string arg in Environment.GetCommandLineArgs())
        {
            if (arg.StartsWith(name, comparison))
            {
                // Returns the text after the equals sign of the first matching argument.
                // "/out=a.txt" for name out gives "a.txt", and "/out=" gives an empty string while
                // still returning true.
                value = arg[name.Length..];
                return true;
            }
        }

        value = string.Empty;
        return false;
    }
}
