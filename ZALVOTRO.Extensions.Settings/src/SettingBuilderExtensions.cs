/*
 * Adds JSON-file and command-line providers to a settings builder and sets the type resolver used
 * for serialization.
 */
using System.Text.Json.Serialization.Metadata;

namespace ZALVOTRO.Extensions.Settings;

public static class SettingBuilderExtensions
{
    public static ISettingBuilder AddJsonFile(this ISettingBuilder settingBuilder, string path, bool optional = false, bool readOnly = false)
    {
        ArgumentNullException.ThrowIfNull(settingBuilder);
        ArgumentNullException.ThrowIfNull(path);

        // Environment variables written as %NAME% are expanded before the file path is stored.
        path = Environment.ExpandEnvironmentVariables(path);

        var provider = new JsonFileProvider(path, optional, readOnly);
        settingBuilder.Add(provider);
        return settingBuilder;
    }

    public static ISettingBuilder UseJsonTypeInfoResolver(this ISettingBuilder settingBuilder, IJsonTypeInfoResolver resolver)
    {
        ArgumentNullException.ThrowIfNull(settingBuilder);
        ArgumentNullException.ThrowIfNull(resolver);

        // Settings reads the resolver only when it first creates its cached serializer options, so
        // it has to be set before any setting is loaded or saved.
        Settings.Default.TypeInfoResolver = resolver;

        return settingBuilder;
    }

    public static ISettingBuilder AddCommandLine(this ISettingBuilder settingBuilder, string[] args)
    {
        ArgumentNullException.ThrowIfNull(settingBuilder);
        ArgumentNullException.ThrowIfNull(args);

        // Uses the default "Setting:" prefix, so only arguments such as --Setting:Key=value are
        // picked up.
        var provider = new CommandLineProvider(args);
        settingBuilder.Add(provider);
        return settingBuilder;
    }
}
