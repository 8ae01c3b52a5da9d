/*
 * Reads CSV lines into new objects of a type and writes objects back out as CSV lines. Columns are
 * matched to public properties by the Name of their ColumnAttribute or by the property name,
 * ignoring case. Both directions first build one MapInfo per column, holding a converter and a
 * compiled getter or setter delegate, and the per-row loop then uses only those delegates.
 * LoadList splits lines with ParseText and SaveList renders rows through CSVLine, both driven by
 * the same line settings. The Obsolete attribute is set with error true, so any call into this
 * class fails to compile.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.ComponentModel.DataAnnotations.Schema;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Linq.Expressions;
using System.Reflection;
using ZALVOTRO.Core;

namespace ZALVOTRO.Text.CSV;

[Obsolete("Use CSVReader<T>/CSVWriter<T>!", true)]
public static class CSVFile
{
    /// <summary>
    /// MapInfo erweitert um Getter/Setter-Delegaten, um Reflektion pro Loop zu eliminieren.
    /// </summary>
    private sealed class MapInfo<T>
    {
        /// <summary>
        /// Column name as it appears in the header.
        /// </summary>
        public required string Name { get; init; }
        public TypeConverter? Converter { get; init; }
        /// <summary>
        /// For loading, this is the property type with any Nullable wrapper removed, so
        /// Convert.ChangeType receives int rather than int?; for saving, it is the declared
        /// property type.
        /// </summary>
        public required Type TargetType { get; init; }

        // Setter-Delegate für das Laden (Import)
        public Action<T, object?>? Setter { get; init; }

        // Getter-Delegate für das Speichern (Export)
        public Func<T, object?>? Getter { get; init; }
    }

    #region Hilfsmethoden für Performance-Optimierung (Kompilierte Delegaten)

    /// <summary>
    /// Creates the converter named by a TypeConverterAttribute on the property. It returns null
    /// when the attribute is absent, when Type.GetType cannot resolve the stored type name, or when
    /// the created instance is not a TypeConverter; callers then fall back to other conversion.
    /// </summary>
    private static TypeConverter? GetConverter(PropertyInfo pi)
    {
        if (pi.GetCustomAttribute<TypeConverterAttribute>() is { } attribute &&
            Type.GetType(attribute.ConverterTypeName) is { } type &&
            Activator.CreateInstance(type) is TypeConverter converter)
        {
            return converter;
        }
        return null;
    }

    /// <summary>
    /// Kompiliert einen schnellen Delegaten zur Objekterzeugung (Ersatz für Activator.CreateInstance).
    /// </summary>
    private static Func<T> CreateConstructor<T>()
    {
        // Expression.New needs a parameterless constructor unless T is a value type, so a type
        // without one fails when the delegate is built, before any row is read.
        NewExpression newExpr = Expression.New(typeof(T));
        return Expression.Lambda<Func<T>>(newExpr).Compile();
    }

    /// <summary>
    /// Kompiliert einen schnellen Setter-Delegaten (Ersatz für propertyInfo.SetValue).
    /// </summary>
    private static Action<T, object?> CreateSetter<T>(PropertyInfo propertyInfo)
    {
        var param = Expression.Parameter(typeof(T), "t");
        var value = Expression.Parameter(typeof(object), "v");

        var property = Expression.Property(param, propertyInfo);

        // Wir konvertieren den Objekt-Input in den spezifischen Property-Type
        UnaryExpression convertedValue = Expression.Convert(value, propertyInfo.PropertyType);

        // The cast unboxes value types and casts reference types, so the value passed in must
        // already have the property type or its underlying type; for an int? property a boxed int
        // is accepted.
        BinaryExpression assign = Expression.Assign(property, convertedValue);

        // Bei Value Types (int, etc.) schlägt die Convert-Operation mit 'null' zur Laufzeit fehl,
        // daher überspringt LoadList leere Werte.

        return Expression.Lambda<Action<T, object?>>(assign, param, value).Compile();
    }

    /// <summary>
    /// Kompiliert einen schnellen Getter-Delegaten (Ersatz für propertyInfo.GetValue).
    /// </summary>
    private static Func<T, object?> CreateGetter<T>(PropertyInfo propertyInfo)
    {
        var param = Expression.Parameter(typeof(T), "t");
        var property = Expression.Property(param, propertyInfo);
        // Boxes value-type properties so every getter shares the signature Func<T, object?>.
        var convertedProperty = Expression.Convert(property, typeof(object));

        return Expression.Lambda<Func<T, object?>>(convertedProperty, param).Compile();
    }
    #endregion

    /// <summary>
    /// Ermittelt die für die Anzeige und als Header verwendeten Bezeichner durch Auswertung
    /// der <see cref="ColumnAttribute"/> und deren Order-Eigenschaft.
    /// </summary>
    public static IEnumerable<string> GetHeader<T>() =>
        typeof(T)
            .GetProperties()
            .Select(pi => new
            {
                pi,
                ca = pi.GetCustomAttribute<ColumnAttribute>()
            })
            .Where(x => x.ca is not null)
            .OrderBy(x => x.ca!.Order)
            .Select(x => x.ca!.Name!);

    /// <summary>
    /// Needs HasHeader set: the first line is the header, and each later record becomes one new T.
    /// An empty file returns an empty list, and blank or whitespace lines are skipped. Cells are
    /// converted with the property's TypeConverter if there is one, else with Convert.ChangeType,
    /// both in the current culture.
    /// </summary>
    public static IEnumerable<T> LoadList<T>(string path, CSVFileSettings csvSettings)
    {
        ArgumentException.ThrowIfNullOrEmpty(path);
        ArgumentNullException.ThrowIfNull(csvSettings);

        // 1. Datei überhaupt öffnen und prüfen, ob sie leer ist.
        using var enumerator = File.ReadLines(path, csvSettings.Encoding).GetEnumerator();
        var new_data = new List<T>();

        if (csvSettings.HasHeader)
        {
            // An empty file has no header line; returning here avoids reading Current before any
            // line exists.
            if (!enumerator.MoveNext())
            {
                return new_data;
            }

            // 2. Daten hinzufügen.
            PropertyInfo[] properties = typeof(T).GetProperties(BindingFlags.Instance | BindingFlags.Public);

            // Fallback lookup by property name, used only when no ColumnAttribute name matches.
            var map = properties.ToDictionary(p => p.Name, p => p, StringComparer.OrdinalIgnoreCase);

            // ToDictionary throws ArgumentException if two properties carry the same column name,
            // ignoring case.
            var attributedMap = properties
                .Where(p => p.GetCustomAttribute<ColumnAttribute>()?.Name is not null)
                .ToDictionary(p => p.GetCustomAttribute<ColumnAttribute>()!.Name!, p => p, StringComparer.OrdinalIgnoreCase);

            var columns = enumerator.Current!.ParseText(csvSettings.LineSettings).ToArray();
            var load_map = new List<MapInfo<T>>(columns.Length);

            foreach (var columnName in columns)
            {
                // Attribute names win over property names: a column "Id" binds to the property
                // whose ColumnAttribute says "Id", even if another property is itself called Id.
                var propertyInfo = attributedMap.GetValueOrDefault(columnName) ?? map.GetValueOrDefault(columnName);
                if (propertyInfo == null)
                {
                    // The null entry keeps the list aligned with the column positions, so
                    // load_map[index] still matches columnValues[index]; the row loop skips these
                    // columns.
                    load_map.Add(null!);
                    continue;
                }

                // A read-only property whose name matches a header column fails the whole load
                // instead of being ignored.
                if (!propertyInfo.CanWrite)
                {
                    throw new InvalidOperationException($"Die Eigenschaft '{columnName}' des Typs '{typeof(T).FullName}' ist schreibgeschützt.");
                }

                // For int? this yields int, because Convert.ChangeType cannot target
                // Nullable<int>; the setter's cast then lifts the boxed int back into int?.
                var targetType = Nullable.GetUnderlyingType(propertyInfo.PropertyType) ?? propertyInfo.PropertyType;
                var converter = GetConverter(propertyInfo);

                // Guid-Konverter explizit setzen, falls nötig
                if (converter is null && (targetType == typeof(Guid) || targetType.IsEnum || targetType == typeof(TimeSpan) || targetType == typeof(DateTimeOffset)))
                {
                    // Convert.ChangeType cannot parse strings into these types. TypeDescriptor
                    // supplies a converter that can.
                    converter = TypeDescriptor.GetConverter(targetType);
                }

                load_map.Add(new()
                {
                    Name = columnName,
                    TargetType = targetType,
                    Converter = converter,

                    // Initialisierung der optimierten Delegaten
                    Setter = CreateSetter<T>(propertyInfo),
                });
            }

            // Konstruktor-Delegaten einmal kompilieren (ersetzt Activator.CreateInstance im Loop)
            var createInstance = CreateConstructor<T>();

            while (enumerator.MoveNext())
            {
                var line = enumerator.Current;
                // A quoted cell can hold a line break: while a quote is open, the record goes on
                // in the next line.
                while (line.AsSpan().Count(csvSettings.LineSettings.QuoteChar) % 2 != 0 && enumerator.MoveNext())
                {
                    // Escaped quotes come in pairs inside a quoted cell, so they never change the
                    // parity; only an unclosed quoted cell makes the count odd. The break is
                    // rejoined as Environment.NewLine. If the file ends while a quote is still
                    // open, the partial record is parsed as it stands.
                    line += Environment.NewLine + enumerator.Current;
                }
                if (string.IsNullOrWhiteSpace(line))
                {
                    continue;
                }

                T new_entry = createInstance();
                var columnValues = line.ParseText(csvSettings.LineSettings).ToArray();
                // A row with fewer cells than the header leaves the remaining properties
                // untouched, and extra cells are dropped; with three header columns, the row a,b
                // sets two properties.
                var length = Math.Min(columnValues.Length, load_map.Count);

                for (var index = 0; index < length; index++)
                {
                    var mapInfo = load_map[index];
                    // Blank cells keep the value the constructor gave, which also keeps null away
                    // from the setter of a value-type property.
                    if (mapInfo is null || string.IsNullOrWhiteSpace(columnValues[index]))
                    {
                        continue;
                    }

                    // Text that cannot be parsed throws here, for example a FormatException from
                    // Convert.ChangeType, and this ends the whole load with no partial result.
                    object value = mapInfo.Converter != null
                        ? mapInfo.Converter.ConvertFromString(null, CultureInfo.CurrentCulture, columnValues[index])!
                        : Convert.ChangeType(columnValues[index], mapInfo.TargetType, CultureInfo.CurrentCulture);

                    // *** Verwendung des kompilierten Delegaten (kein Reflektion mehr) ***
                    mapInfo.Setter!(new_entry, value);
                }

                new_data.Add(new_entry);
            }
        }
        else
        {
            // A file without a header is rejected even when it holds data.
            throw new NotSupportedException("Der Import ohne Header wird derzeit nicht unterstützt.");
        }

        return new_data;
    }

    /// <summary>
    /// Writes one CSV line per item, with the columns from GetHeader in Order sequence, replacing
    /// any existing file. Each value goes through the property's TypeConverter, or through ToString
    /// when there is none, and then through CSVLine for delimiters and quoting.
    /// </summary>
    public static void SaveList<T>(IEnumerable<T> items, string path, CSVFileSettings csvFileSettings)
    {
        ArgumentNullException.ThrowIfNull(items);
        ArgumentNullException.ThrowIfNull(path);
        ArgumentNullException.ThrowIfNull(csvFileSettings);

        // The header names from GetHeader are looked up here by property name, ignoring case, so
        // each ColumnAttribute name must also be the name of a property or the loop below throws.
        var map = typeof(T).GetProperties(BindingFlags.Instance | BindingFlags.Public)
            .ToDictionary(p => p.Name, p => p, StringComparer.OrdinalIgnoreCase);

        var headerSequence = GetHeader<T>().ToList();
        var save_map = new List<MapInfo<T>>(headerSequence.Count);

        foreach (var columnName in headerSequence)
        {
            var pi = map.GetValueOrDefault(columnName) ?? throw new InvalidOperationException($"Die Eigenschaft '{columnName}' des Typs '{typeof(T).FullName}' wurde nicht gefunden.");
            if (!pi.CanRead)
            {
                throw new InvalidOperationException($"Die Eigenschaft '{columnName}' des Typs '{typeof(T).FullName}' kann nicht gelesen werden.");
            }

            var targetType = pi.PropertyType;
            var converter = GetConverter(pi);
            // Guid-Konverter explizit setzen, falls nötig
            if (converter is null && targetType == typeof(Guid))
            {
                converter = TypeDescriptor.GetConverter(targetType);
            }

            save_map.Add(new()
            {
                Name = columnName,
                TargetType = targetType,
                Converter = converter,

                // Optimierung: Getter kompilieren
                Getter = CreateGetter<T>(pi),
            });
        }

        // Passing false for append truncates an existing file; the writer is flushed and closed
        // when the method ends.
        using var writer = new StreamWriter(path, false, csvFileSettings.Encoding);

        if (csvFileSettings.HasHeader)
        {
            // Header names are joined as they are; they are not quoted or escaped the way cell
            // values are.
            writer.WriteLine(string.Join(csvFileSettings.LineSettings.Delimiter, headerSequence));
        }

        foreach (var item in items)
        {
            // A new CSVLine for each item, so the first cell of every row starts without a
            // delimiter.
            CSVLine csvLine = new(csvFileSettings.LineSettings);

            foreach (var mapInfo in save_map)
            {
                // *** Verwendung des kompilierten Delegaten (kein Reflektion mehr) ***
                var value = mapInfo.Getter!(item);

                // With no converter, a null property value gives a null string, which CSVLine
                // writes as an empty cell, or as two quote characters when Quotes.NullStrings is
                // set.
                var str = mapInfo.Converter is not null
                    ? mapInfo.Converter.ConvertToString(null, CultureInfo.CurrentCulture, value)
                    : value?.ToString();

                csvLine.Append(str!);
            }
            // WriteLine(object) calls CSVLine.ToString, which returns the text built so far.
            writer.WriteLine(csvLine);
        }
    }
}
