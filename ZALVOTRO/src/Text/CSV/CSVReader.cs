/*
 * Reads CSV text from a stream into new objects of T. The header row is matched case-insensitively
 * against the map's header names, which fixes which property each column index sets. Each data row
 * then becomes a fresh T whose mapped properties get converted cell values. The default map and
 * the constructor delegate are built once per T, and records are produced lazily as the caller
 * enumerates.
 */
using System.ComponentModel.DataAnnotations.Schema;
using System.Linq.Expressions;
using System.Reflection;
using ZALVOTRO.Core;


namespace ZALVOTRO.Text.CSV;

public class CSVReader<T> : IDisposable
{
    private readonly Stream _Stream;
    private readonly CSVFileSettings _settings;
    private readonly bool _leaveStreamOpen;
    private bool _disposedValue;

    /// <summary>
    /// Only properties that carry a Column attribute are included, ordered by the attribute's
    /// Order.
    /// </summary>
    private static readonly CSVMap<T> s_map = CreateAutoMap(columnAttribureRequired: true);
    /// <summary>
    /// Compiled new T(), so T needs a parameterless constructor or the first use of
    /// CSVReader&lt;T&gt; fails in its type initializer.
    /// </summary>
    private static readonly Func<T> s_constructor = CreateConstructor();

    public CSVReader(Stream stream, CSVFileSettings settings, bool leaveOpen = false)
    {
        _Stream = stream;
        _settings = settings;
        _leaveStreamOpen = leaveOpen;
    }

    protected virtual void Dispose(bool disposing)
    {
        if (!_disposedValue)
        {
            // With leaveOpen the caller keeps ownership of the stream and must close it.
            if (disposing && !_leaveStreamOpen)
            {
                _Stream.Dispose();
            }
            _disposedValue = true;
        }
    }

    public void Dispose()
    {
        Dispose(disposing: true);
        GC.SuppressFinalize(this);
    }


    /// <summary>
    /// With columnAttribureRequired false, every public instance property is mapped. Header names
    /// come from the attribute's Name, or else from the property name.
    /// </summary>
    public static CSVMap<T> CreateAutoMap(bool columnAttribureRequired)
    {
        var map = new CSVMap<T>();

        var properties = typeof(T).GetProperties(BindingFlags.Public | BindingFlags.Instance)
                                  .Select(p => new { Property = p, Attr = p.GetCustomAttribute<ColumnAttribute>() })
                                  .Where(x => !columnAttribureRequired || x.Attr != null)
                                  .OrderBy(x => x.Attr?.Order ?? int.MaxValue);

        foreach (var item in properties)
        {
            var memberMap = new CsvMemberMap<T>(item.Property).Name(item.Attr?.Name ?? item.Property.Name);
            map.MemberMaps.Add(memberMap);
        }

        return map;
    }

    private static Func<T> CreateConstructor()
    {
        var body = Expression.New(typeof(T));
        return Expression.Lambda<Func<T>>(body).Compile();
    }

    public IEnumerable<T> ReadRecords()
    {
        return ReadRecords(s_map);
    }

    /// <summary>
    /// Being an iterator, this runs only when enumerated, so the null, disposed and header checks
    /// throw on the first MoveNext and not at the call. Rows are read from the stream's current
    /// position, and the stream is not rewound.
    /// </summary>
    public IEnumerable<T> ReadRecords(CSVMap<T> activeMap)
    {
        ArgumentNullException.ThrowIfNull(activeMap);
        ObjectDisposedException.ThrowIf(_disposedValue, this);

        if (!_settings.HasHeader)
            throw new NotSupportedException("CSVReader erfordert aktuell zwingend einen Header in der Datei für das Name-Matching.");

        var constructor = s_constructor;

        // leaveOpen: true keeps disposal of this reader from closing _Stream, which Dispose
        // governs. A byte order mark in the data overrides the configured encoding.
        using var streamReader = new StreamReader(_Stream, _settings.Encoding, true, 4096, leaveOpen: true); ;

        // 1. Header einlesen: Das Mapping Index -> PropertyMap bestimmen
        string? headerLine = streamReader.ReadLine();
        if (headerLine is null) yield break;

        var headers = headerLine.ParseText(_settings.LineSettings).ToArray();
        // Two non-ignored maps with the same header name, ignoring case, make ToDictionary throw.
        var headerDict = activeMap.MemberMaps
            .Where(m => !m.IsIgnored)
            .ToDictionary(m => m.CsvHeaderName, StringComparer.OrdinalIgnoreCase);

        // Headers without a map leave a null entry, so that column is skipped in every row.
        var columnMaps = new CsvMemberMap<T>[headers.Length];
        for (int i = 0; i < headers.Length; i++)
        {
            if (headerDict.TryGetValue(headers[i], out var map))
            {
                columnMaps[i] = map;
            }
        }

        // 2. Daten iterieren
        string? line;
        while ((line = streamReader.ReadLine()) != null)
        {
            // A quoted cell can hold a line break: while a quote is open, the record goes on in
            // the next line.
            while (line.AsSpan().Count(_settings.LineSettings.QuoteChar) % 2 != 0 && streamReader.ReadLine() is { } next)
            {
                line += Environment.NewLine + next;
            }
            if (string.IsNullOrWhiteSpace(line)) continue;

            T item = constructor();
            string[] columns = line.ParseText(_settings.LineSettings).ToArray();

            // Short rows leave the remaining properties at their defaults, and cells beyond the
            // header count are ignored.
            int minColumns = Math.Min(columns.Length, columnMaps.Length);
            for (int i = 0; i < minColumns; i++)
            {
                CsvMemberMap<T>? map = columnMaps[i];
                string csvValue = columns[i];

                // An empty cell is skipped, so the property keeps the value the constructor gave
                // it.
                if (map == null || csvValue.Length == 0) continue;

                // Wert konvertieren
                object? convertedValue;

                // A custom converter comes first, then the type converter, then Convert.ChangeType
                // with the file's culture. A conversion failure propagates out of the enumeration.
                if (map.CustomReadConverter != null)
                {
                    convertedValue = map.CustomReadConverter(csvValue);
                }
                else
                {
                    if (map.DefaultTypeConverter != null)
                    {
                        convertedValue = map.DefaultTypeConverter.ConvertFromString(null!, _settings.CultureInfo, csvValue);
                    }
                    else
                    {
                        convertedValue = Convert.ChangeType(csvValue, map.TargetType, _settings.CultureInfo);
                    }
                }

                map.Setter(item, convertedValue);
            }

            yield return item;
        }
    }
}
