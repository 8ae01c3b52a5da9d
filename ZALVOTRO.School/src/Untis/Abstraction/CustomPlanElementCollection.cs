/*
 * Keyed store for the elements of one Stundenplan, filled by importing GPU text files line by
 * line. ImportGPU splits each non-blank line into trimmed cells and asks the subclass's Prepare
 * for a key. FindOrCreate then fetches or builds the element and lets it Import the cells.
 * Elements are built through a compiled constructor delegate, so every item type needs a public
 * constructor taking the plan and a key. Most failures on a line are reported to the plan and the
 * import goes on.
 */
using ZALVOTRO.Collections;
using ZALVOTRO.Collections.ObjectModel;
using ZALVOTRO.ComponentModel;
using ZALVOTRO.Core;
using ZALVOTRO.Linq;
using ZALVOTRO.School.Untis.Importing;
using ZALVOTRO.Text.CSV;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Diagnostics;
using System.Linq.Expressions;
using System.Runtime.CompilerServices;
using ZALVOTRO;

namespace ZALVOTRO.School.Untis.Abstraction;

[DebuggerDisplay("{DebuggerDisplay,nq}")]
[TypeConverter(typeof(EnumerableConverter))]
public abstract class CustomPlanElementCollection<TKey, TItem>
    : KeyedCollection<TKey, TItem>
    where TItem : CustomPlanElement, IKeyed<TKey>
{
    /// <summary>
    /// Returning false skips the line without an error report; the out key decides which element
    /// receives the cells.
    /// </summary>
    protected abstract bool Prepare(ReadOnlySpan<string> cells, out TKey key);

    protected CustomPlanElementCollection(Stundenplan plan) : base()
    {
        Plan = plan ?? throw new ArgumentNullException(nameof(plan));
    }

    public override string ToString() => string.Join(", ", this);

    protected override TKey GetKeyForItem(TItem item)
    {
        if (item is not null)
            return item.Key;

        throw new ArgumentNullException(nameof(item));
    }

    private string DebuggerDisplay => this.ToString("{", "; ", "}");

    #region Statische Felder und Methoden

    /// <summary>
    /// Built once for each closed generic type when the type is initialized, so a missing
    /// (Stundenplan, TKey) constructor surfaces as a TypeInitializationException on first use of
    /// that collection type.
    /// </summary>
    private static readonly Func<Stundenplan, TKey, TItem> s_factory = CreateFactory();

    private static Func<Stundenplan, TKey, TItem> CreateFactory()
    {
        var ctor = typeof(TItem).GetConstructor(
            [typeof(Stundenplan), typeof(TKey)])
            ?? throw new InvalidOperationException($"Kein passender Konstruktor für {typeof(TItem).Name} gefunden.");

        var planParam = Expression.Parameter(typeof(Stundenplan), "plan");
        var keyParam = Expression.Parameter(typeof(TKey), "key");
        var newExpr = Expression.New(ctor, planParam, keyParam);

        return Expression.Lambda<Func<Stundenplan, TKey, TItem>>(
            newExpr, planParam, keyParam).Compile();
    }
    #endregion

    public Stundenplan Plan { get; }

    public TItem FindOrCreate(TKey key)
    {
        // Only an empty string key is rejected here; default keys such as 0 pass through.
        if (key is string str && string.IsNullOrEmpty(str))
            throw new ArgumentException("Leerer Schlüssel nicht erlaubt!", nameof(key));

        // The factory runs on every call, because its result is passed as an argument whether or
        // not the key already exists.
        return this.GetOrAdd(key, s_factory(Plan, key));
    }

    public IEnumerable<TItem> FindOrCreate(IEnumerable<TKey> keys)
    {
        ArgumentNullException.ThrowIfNull(keys);

        foreach (var key in keys)
        {
            var item = FindOrCreateOrDefault(key);
            if (item is not null)
                yield return item;
        }
    }

    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    internal TItem? FindOrCreateOrDefault(TKey key)
    {
        // Default keys (0 for int, null for reference types) and empty strings give null instead
        // of throwing, so callers can skip blank entries.
        if (!EqualityComparer<TKey>.Default.Equals(key, default)
            && (key is not string str || !string.IsNullOrEmpty(str)))
            return FindOrCreate(key);

        return default;
    }

    public void ImportGPU(StreamReader streamReader, CSVLineSettings settings)
    {
        ArgumentNullException.ThrowIfNull(streamReader, nameof(streamReader));
        ArgumentNullException.ThrowIfNull(settings);
        
        // One buffer of 64 cells is reused for every line; the count returned by ParseText marks
        // how much of it belongs to the current line.
        var cells = new string[64];

        // Null when the reader is not backed by a file; the name is only used in error reports.
        var fileName = (streamReader.BaseStream as FileStream)?.Name;
        int lineNumber = 0;

        while (streamReader.ReadLine() is string line)
        {
            // Blank lines are counted too, so reported line numbers match the file.
            lineNumber++;

            if (string.IsNullOrWhiteSpace(line))
                continue;

            Span<string> span = cells;

            var cellCount = line.AsSpan()
                .ParseText(settings.Delimiter, settings.QuoteChar, span);

            var lineCells = span[..cellCount];

            for (int i = 0; i < lineCells.Length; i++)
                lineCells[i] = lineCells[i].Trim(Stundenplan.TrimChars);

            TKey? key = default;
            bool isNew = false;

            // UntisImportException and OutOfMemoryException are not caught and end the whole
            // import; any other exception is reported for this line and reading continues.
            try
            {
                if (!Prepare(lineCells, out key))
                    continue;
                // Recorded before FindOrCreate adds the element, so the handler can tell whether
                // this line created it.
                isNew = !Contains(key);
                FindOrCreate(key).Import(lineCells);
            }
            catch (Exception ex) when (ex is not UntisImportException and not OutOfMemoryException)
            {
                // Removes an element created by the failing line; an element that already existed
                // keeps whatever the partial import changed.
                if (isNew && key is not null)
                    Remove(key);

                Plan.ReportImportError(
                    ex,
                    fileName,
                    typeof(TItem).Name,
                    lineNumber,
                    line,
                    key?.ToString(),
                    rethrow: false);
            }
        }
    }

    public void ImportGPU(string fileName, CSVFileSettings settings)
    {
        ArgumentNullException.ThrowIfNull(settings, nameof(settings));
        // The reader, and with it the file, is closed when this method returns, even on failure.
        using var stream = new StreamReader(fileName, settings.Encoding);
        ImportGPU(stream, settings.LineSettings);
    }
}
