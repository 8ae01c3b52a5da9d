using System;
using System.Collections;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Linq;
using System.Reflection;
using System.Runtime.CompilerServices;
using Microsoft.Extensions.Logging;

namespace ZALVOTRO.Extensions.Logging;

/// <summary>
/// Provides extension methods for consistent and structured logging.
/// </summary>
public static partial class LoggerExtensions
{
    /// <summary>
    /// The default log level used when none is specified.
    /// </summary>
    private const LogLevel s_defaultLevel = LogLevel.Trace;

    /// <summary>
    /// Cache for Type metadata to avoid repeated reflection calls.
    /// </summary>
    private static readonly ConcurrentDictionary<Type, TypeMetadata> s_typeCache = new();

    /// <summary>
    /// Caches Type metadata for faster lookup.
    /// </summary>
    private sealed class TypeMetadata
    {
        /// <summary>
        /// Under trimming, members read here may be removed; the result is less detailed log
        /// output, not a failure.
        /// </summary>
        [UnconditionalSuppressMessage(
            "Trimming",
            "IL2070",
            Justification = "Reflection nur für diagnostische Log-Ausgabe; fehlende Member reduzieren nur den Detailgrad."
        )]
        public TypeMetadata(Type type)
        {
            // Compiler-generated anonymous types have no namespace and a name containing
            // "AnonymousType"; a user type in the global namespace with that fragment in its name
            // would also match.
            IsAnonymous = type.Namespace == null && type.Name.Contains("AnonymousType", StringComparison.Ordinal);
            IsValueType = type.IsValueType;
            // Records are detected by a PrintMembers method of any visibility, so a non-record
            // type declaring its own PrintMembers is also treated as a record and its ToString
            // output is used unquoted.
            IsRecord = type.GetMethod("PrintMembers", BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic) != null;
            FullName = type.FullName ?? string.Empty;
            // Only public instance properties are read, so anonymous-type output lists exactly the
            // members written in the initializer.
            Properties = type.GetProperties(BindingFlags.Instance | BindingFlags.Public);
        }

        public bool IsAnonymous { get; }
        public bool IsValueType { get; }
        public bool IsRecord { get; }
        public string FullName { get; }
        public PropertyInfo[] Properties { get; }
    }

    /// <summary>
    /// Logs a method execution with parameters and optional additional information.
    /// </summary>
    /// <param name="logger">The logger instance to use.</param>
    /// <param name="level">The log level to use for this message.</param>
    /// <param name="parameters">The method parameters to log.</param>
    /// <param name="additionalInfo">Optional additional information about the operation.</param>
    /// <param name="methodName">The name of the calling method (automatically populated if not provided).</param>
    public static void LogMethod(
        this ILogger logger,
        LogLevel level,
        object? parameters = null,
        object? additionalInfo = null,
        [CallerMemberName] string methodName = ""
    )
    {
        ArgumentNullException.ThrowIfNull(logger);

        // The level check comes before any formatting so disabled levels skip reflection and
        // string building entirely; the generated logger methods check the level again.
        if (!logger.IsEnabled(level))
        {
            return;
        }

        // Absent parameters become an empty string rather than null, so the message shows
        // "Method()" instead of a null placeholder.
        object formattedParameters = parameters is not null ? FormatLogValue(parameters) : string.Empty;

        // A separate template is chosen when additionalInfo is null so no trailing ": " separator
        // appears.
        if (additionalInfo is null)
        {
            LogMethodInternal(logger, level, formattedParameters, methodName);
        }
        else
        {
            LogMethodWithInfoInternal(logger, level, formattedParameters, FormatLogValue(additionalInfo), methodName);
        }
    }

    /// <summary>
    /// Logs a method execution with parameters at Trace level.
    /// </summary>
    /// <param name="logger">The logger instance to use.</param>
    /// <param name="parameters">The method parameters to log.</param>
    /// <param name="additionalInfo">Optional additional information about the operation.</param>
    /// <param name="methodName">The name of the calling method (automatically populated if not provided).</param>
    public static void LogMethod(
        this ILogger logger,
        object? parameters = null,
        object? additionalInfo = null,
        [CallerMemberName] string methodName = ""
    )
    {
        ArgumentNullException.ThrowIfNull(logger);

        // Both explicit-level and Trace overloads share one code path; this overload only fixes
        // the level.
        logger.LogMethod(s_defaultLevel, parameters, additionalInfo, methodName);
    }

    /// <summary>
    /// Logs the start of a method execution with parameters and optional additional information.
    /// </summary>
    /// <param name="logger">The logger instance to use.</param>
    /// <param name="level">The log level to use for this message.</param>
    /// <param name="parameters">The method parameters to log.</param>
    /// <param name="additionalInfo">Optional additional information about the operation.</param>
    /// <param name="methodName">The name of the calling method (automatically populated if not provided).</param>
    public static void LogMethodStart(
        this ILogger logger,
        LogLevel level,
        object? parameters = null,
        object? additionalInfo = null,
        [CallerMemberName] string methodName = ""
    )
    {
        ArgumentNullException.ThrowIfNull(logger);

        if (!logger.IsEnabled(level))
        {
            return;
        }

        object formattedParameters = parameters is not null ? FormatLogValue(parameters) : string.Empty;

        if (additionalInfo is null)
        {
            LogMethodStartInternal(logger, level, formattedParameters, methodName);
        }
        else
        {
            LogMethodStartWithInfoInternal(logger, level, formattedParameters, FormatLogValue(additionalInfo), methodName);
        }
    }

    /// <summary>
    /// Logs the start of a method execution with parameters at Trace level.
    /// </summary>
    /// <param name="logger">The logger instance to use.</param>
    /// <param name="parameters">The method parameters to log.</param>
    /// <param name="additionalInfo">Optional additional information about the operation.</param>
    /// <param name="methodName">The name of the calling method (automatically populated if not provided).</param>
    public static void LogMethodStart(
        this ILogger logger,
        object? parameters = null,
        object? additionalInfo = null,
        [CallerMemberName] string methodName = ""
    )
    {
        ArgumentNullException.ThrowIfNull(logger);

        logger.LogMethodStart(s_defaultLevel, parameters, additionalInfo, methodName);
    }

    /// <summary>
    /// Logs the end of a method execution with parameters and optional additional information.
    /// </summary>
    /// <param name="logger">The logger instance to use.</param>
    /// <param name="level">The log level to use for this message.</param>
    /// <param name="parameters">The method parameters to log.</param>
    /// <param name="additionalInfo">Optional additional information about the result.</param>
    /// <param name="methodName">The name of the calling method (automatically populated if not provided).</param>
    public static void LogMethodEnd(
        this ILogger logger,
        LogLevel level,
        object? parameters = null,
        object? additionalInfo = null,
        [CallerMemberName] string methodName = ""
    )
    {
        ArgumentNullException.ThrowIfNull(logger);

        if (!logger.IsEnabled(level))
        {
            return;
        }

        object formattedParameters = parameters is not null ? FormatLogValue(parameters) : string.Empty;

        if (additionalInfo is null)
        {
            LogMethodEndInternal(logger, level, formattedParameters, methodName);
        }
        else
        {
            LogMethodEndWithInfoInternal(logger, level, formattedParameters, FormatLogValue(additionalInfo), methodName);
        }
    }

    /// <summary>
    /// Logs the end of a method execution with parameters at Trace level.
    /// </summary>
    /// <param name="logger">The logger instance to use.</param>
    /// <param name="parameters">The method parameters to log.</param>
    /// <param name="additionalInfo">Optional additional information about the result.</param>
    /// <param name="methodName">The name of the calling method (automatically populated if not provided).</param>
    public static void LogMethodEnd(
        this ILogger logger,
        object? parameters = null,
        object? additionalInfo = null,
        [CallerMemberName] string methodName = ""
    )
    {
        ArgumentNullException.ThrowIfNull(logger);

        // This overload and the other Trace wrappers below pass LogLevel.Trace directly, which is
        // the same value as s_defaultLevel.
        logger.LogMethodEnd(LogLevel.Trace, parameters, additionalInfo, methodName);
    }

    /// <summary>
    /// Logs a constructor creation with parameters and optional additional information.
    /// </summary>
    /// <param name="logger">The logger instance to use.</param>
    /// <param name="level">The log level to use for this message.</param>
    /// <param name="parameters">The constructor parameters to log.</param>
    /// <param name="additionalInfo">Optional additional information about the object.</param>
    public static void LogConstructor(this ILogger logger, LogLevel level, object? parameters = null, object? additionalInfo = null)
    {
        ArgumentNullException.ThrowIfNull(logger);

        if (!logger.IsEnabled(level))
        {
            return;
        }

        object formattedParameters = parameters is not null ? FormatLogValue(parameters) : string.Empty;

        if (additionalInfo is null)
        {
            LogConstructorInternal(logger, level, formattedParameters);
        }
        else
        {
            LogConstructorWithInfoInternal(logger, level, formattedParameters, FormatLogValue(additionalInfo));
        }
    }

    /// <summary>
    /// Logs a constructor creation with parameters at Trace level.
    /// </summary>
    /// <param name="logger">The logger instance to use.</param>
    /// <param name="parameters">The constructor parameters to log.</param>
    /// <param name="additionalInfo">Optional additional information about the object.</param>
    public static void LogConstructor(this ILogger logger, object? parameters = null, object? additionalInfo = null)
    {
        ArgumentNullException.ThrowIfNull(logger);

        logger.LogConstructor(LogLevel.Trace, parameters, additionalInfo);
    }

    /// <summary>
    /// Logs a property change with old and new values at the specified log level.
    /// </summary>
    /// <param name="logger">The logger instance to use.</param>
    /// <param name="level">The log level to use for this message.</param>
    /// <param name="newValue">The new value of the property.</param>
    /// <param name="oldValue">The old value of the property.</param>
    /// <param name="propertyName">The name of the property.</param>
    /// <remarks>
    /// Automatically removes "On" prefix and "Changed" suffix from property names to prevent logging redundancies.
    /// </remarks>
    public static void LogPropertyChanged(
        this ILogger logger,
        LogLevel level,
        object? newValue,
        object? oldValue,
        [CallerMemberName] string propertyName = ""
    )
    {
        ArgumentNullException.ThrowIfNull(logger);

        if (!logger.IsEnabled(level))
        {
            return;
        }

        // The null-coalesce only matters for callers that pass null explicitly; CallerMemberName
        // supplies the member name otherwise.
        string cleanPropertyName = propertyName ?? string.Empty;

        // Remove "On" prefix if it is followed by an uppercase letter
        if (cleanPropertyName.StartsWith("On", StringComparison.Ordinal) && cleanPropertyName.Length > 2 &&
            char.IsUpper(cleanPropertyName[2]))
        {
            cleanPropertyName = cleanPropertyName.Substring(2);
        }

        // Remove "Changed" suffix if present
        if (cleanPropertyName.EndsWith("Changed", StringComparison.Ordinal) && cleanPropertyName.Length > 7)
        {
            cleanPropertyName = cleanPropertyName[..^7];
        }

        // Unlike the method overloads, null new or old values are passed on to the formatter and
        // not replaced by an empty string.
        LogPropertyChangedInternal(logger, level, FormatLogValue(newValue), FormatLogValue(oldValue), cleanPropertyName);
    }

    /// <summary>
    /// Logs a property change with old and new values at Trace level.
    /// </summary>
    /// <param name="logger">The logger instance to use.</param>
    /// <param name="newValue">The new value of the property.</param>
    /// <param name="oldValue">The old value of the property.</param>
    /// <param name="propertyName">The name of the property.</param>
    public static void LogPropertyChanged(
        this ILogger logger,
        object? newValue,
        object? oldValue,
        [CallerMemberName] string propertyName = ""
    )
    {
        ArgumentNullException.ThrowIfNull(logger);

        logger.LogPropertyChanged(LogLevel.Trace, newValue, oldValue, propertyName);
    }

    /// <summary>
    /// Optimized internal method for formatting and logging method calls with parameters.
    /// </summary>
    /// <param name="logger">The logger instance to use.</param>
    /// <param name="level">The log level to use for this message.</param>
    /// <param name="parameters">The formatted parameters to log.</param>
    /// <param name="methodName">The name of the method being logged.</param>
    [LoggerMessage(
        EventId = 1001,
        Message = "{methodName}({parameters})"
    )]
    private static partial void LogMethodInternal(ILogger logger, LogLevel level, object parameters, string methodName);

    /// <summary>
    /// Optimized internal method for formatting and logging method calls with parameters and additional information.
    /// </summary>
    /// <param name="logger">The logger instance to use.</param>
    /// <param name="level">The log level to use for this message.</param>
    /// <param name="parameters">The formatted parameters to log.</param>
    /// <param name="additionalInfo">The formatted additional information to log.</param>
    /// <param name="methodName">The name of the method being logged.</param>
    [LoggerMessage(
        EventId = 1006,
        Message = "{methodName}({parameters}): {additionalInfo}"
    )]
    private static partial void LogMethodWithInfoInternal(
        ILogger logger,
        LogLevel level,
        object parameters,
        object additionalInfo,
        string methodName
    );

    /// <summary>
    /// Optimized internal method for formatting and logging the start of a method with parameters.
    /// </summary>
    /// <param name="logger">The logger instance to use.</param>
    /// <param name="level">The log level to use for this message.</param>
    /// <param name="parameters">The formatted parameters to log.</param>
    /// <param name="methodName">The name of the method being logged.</param>
    [LoggerMessage(
        EventId = 1002,
        Message = "{methodName}({parameters}): start"
    )]
    private static partial void LogMethodStartInternal(ILogger logger, LogLevel level, object parameters, string methodName);

    /// <summary>
    /// Optimized internal method for formatting and logging the start of a method with parameters and additional information.
    /// </summary>
    /// <param name="logger">The logger instance to use.</param>
    /// <param name="level">The log level to use for this message.</param>
    /// <param name="parameters">The formatted parameters to log.</param>
    /// <param name="additionalInfo">The formatted additional information to log.</param>
    /// <param name="methodName">The name of the method being logged.</param>
    [LoggerMessage(
        EventId = 1007,
        Message = "{methodName}({parameters}): start: {additionalInfo}"
    )]
    private static partial void LogMethodStartWithInfoInternal(
        ILogger logger,
        LogLevel level,
        object parameters,
        object additionalInfo,
        string methodName
    );

    /// <summary>
    /// Optimized internal method for formatting and logging constructor creation with parameters.
    /// </summary>
    /// <param name="logger">The logger instance to use.</param>
    /// <param name="level">The log level to use for this message.</param>
    /// <param name="parameters">The formatted parameters to log.</param>
    [LoggerMessage(
        EventId = 1004,
        Message = "({parameters}) created"
    )]
    private static partial void LogConstructorInternal(ILogger logger, LogLevel level, object parameters);

    /// <summary>
    /// Optimized internal method for formatting and logging constructor creation with parameters and additional information.
    /// </summary>
    /// <param name="logger">The logger instance to use.</param>
    /// <param name="level">The log level to use for this message.</param>
    /// <param name="parameters">The formatted parameters to log.</param>
    /// <param name="additionalInfo">The formatted additional information to log.</param>
    [LoggerMessage(
        EventId = 1009,
        Message = "({parameters}) created: {additionalInfo}"
    )]
    private static partial void LogConstructorWithInfoInternal(ILogger logger, LogLevel level, object parameters, object additionalInfo);

    /// <summary>
    /// Optimized internal method for formatting and logging the end of a method with parameters.
    /// </summary>
    /// <param name="logger">The logger instance to use.</param>
    /// <param name="level">The log level to use for this message.</param>
    /// <param name="parameters">The formatted parameters to log.</param>
    /// <param name="methodName">The name of the method being logged.</param>
    [LoggerMessage(
        EventId = 1003,
        Message = "{methodName}({parameters}): end"
    )]
    private static partial void LogMethodEndInternal(ILogger logger, LogLevel level, object parameters, string methodName);

    /// <summary>
    /// Optimized internal method for formatting and logging the end of a method with parameters and additional information.
    /// </summary>
    /// <param name="logger">The logger instance to use.</param>
    /// <param name="level">The log level to use for this message.</param>
    /// <param name="parameters">The formatted parameters to log.</param>
    /// <param name="additionalInfo">The formatted additional information to log.</param>
    /// <param name="methodName">The name of the method being logged.</param>
    [LoggerMessage(
        EventId = 1008,
        Message = "{methodName}({parameters}): end: {additionalInfo}"
    )]
    private static partial void LogMethodEndWithInfoInternal(
        ILogger logger,
        LogLevel level,
        object parameters,
        object additionalInfo,
        string methodName
    );

    /// <summary>
    /// Optimized internal method for formatting and logging property changes.
    /// </summary>
    /// <param name="logger">The logger instance to use.</param>
    /// <param name="level">The log level to use for this message.</param>
    /// <param name="newValue">The new value of the property.</param>
    /// <param name="oldValue">The old value of the property.</param>
    /// <param name="propertyName">The name of the property.</param>
    [LoggerMessage(
        EventId = 1005,
        Message = "{propertyName} changed: {oldValue} -> {newValue}"
    )]
    private static partial void LogPropertyChangedInternal(ILogger logger, LogLevel level, object newValue, object oldValue, string propertyName);

    /// <summary>
    /// Formats a value for logging, with optimized handling for common types.
    /// </summary>
    /// <param name="value">The value to format.</param>
    /// <param name="depth">The current depth of nested formatting (default: 0).</param>
    /// <param name="processedObjects">Objects already processed to detect circular references.</param>
    /// <returns>A formatted representation of the value.</returns>
    /// <remarks>
    /// Optimized for common cases:
    ///  int/string/bool -> direct value
    ///  Anonymous types -> property values
    ///  Records -> their own string representation
    ///  Circular references -> handled appropriately.
    /// </remarks>
    private static object FormatLogValue(object? value, int depth = 0, HashSet<object>? processedObjects = null)
    {
        // Handle null values
        if (value is null)
        {
            // A null value is returned as null despite the non-null return type; the message
            // templates then render it the way the logging framework renders a null argument.
            return value!;
        }

        // Handle simple and primitive types directly
        if (value is string stringValue)
        {
            // Strings are quoted so an empty string or one with spaces or commas stays
            // distinguishable within the parameter list, e.g. "" versus nothing.
            return $"\"{stringValue}\"";
        }

        Type type = value.GetType();

        // Handle primitive types and enums directly
        if (type.IsPrimitive || type.IsEnum)
        {
            // Primitives and enums are passed through unformatted so the logging framework keeps
            // them as typed structured values.
            return value;
        }

        // Use depth limitation to prevent infinite recursion and excessive logging
        if (depth >= 5)
        {
            return "<max depth reached>";
        }

        // Retrieve and cache type metadata for performance
        TypeMetadata metadata = s_typeCache.GetOrAdd(type, static t => new(t));

        if (metadata.IsAnonymous)
        {
            // Reference equality is required so that records or types overriding Equals are not
            // mistaken for the same instance; the set is created lazily and shared down the whole
            // recursion of one top-level call.
            processedObjects ??= new(ReferenceEqualityComparer.Instance);

            // Skip circular references
            if (!processedObjects.Add(value))
            {
                return "<circular reference>";
            }

            // Format property values directly
            IEnumerable<string> propertyValues = metadata.Properties.Select(p =>
            {
                try
                {
                    object? propValue = p.GetValue(value);

                    return $"{p.Name}: {FormatLogValue(propValue, depth + 1, processedObjects)}";
                }
                catch
                {
                    // A throwing getter yields a placeholder for that one property instead of
                    // failing the whole log call, so the remaining properties still appear.
                    return $"{p.Name}: <error>";
                }
            });

            string anonResult = string.Join(", ", propertyValues);

            // Remove from processed objects when done
            processedObjects.Remove(value);

            return anonResult;
        }

        // Use standard representation for other types
        string result = value.ToString() ?? string.Empty;

        // Records already provide a structured representation
        if (metadata.IsRecord)
        {
            return result;
        }

        // Add quotes for value types and custom string representations to improve readability
        if (metadata.IsValueType || result != metadata.FullName)
        {
            return $"\"{result}\"";
        }

        return result;
    }
}
