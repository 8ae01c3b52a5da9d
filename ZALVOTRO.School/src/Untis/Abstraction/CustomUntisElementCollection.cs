using ZALVOTRO.Core;
using ZALVOTRO.School.Untis.Importing;
using System.Diagnostics.CodeAnalysis;
using System.Linq.Expressions;
using System.Reflection;

namespace ZALVOTRO.School.Untis.Abstraction;

/// <summary>
/// Importbare Sammlung von <typeparamref name="TItem"/> Elementen direkt aus
/// dem Stundenplan.
/// </summary>
/// <typeparam name="TItem">
/// Ein von <see cref="CustomPlanElement"/> abgeleitetes Element
/// des Untis-<see href="https://de.wikipedia.org/wiki/Stundenplan">Stundenplanes</see>
/// </typeparam>
public class CustomUntisElementCollection<[DynamicallyAccessedMembers(
    DynamicallyAccessedMemberTypes.PublicConstructors)] TItem> : List<TItem>
    where TItem : CustomPlanElement
{
    /// <summary>
    /// Obligatorischer Konstruktor für <typeparamref name="TItem"/>.
    /// </summary>
    /// <param name="plan">
    /// Der <see cref="Stundenplan"/>, welchem diese Elemente angehören.
    /// </param>
    protected CustomUntisElementCollection(Stundenplan plan)
    {
        // Set once here and never reassigned; every item the import creates is bound to this same
        // plan.
        Plan = plan;
    }

    /// <summary>
    /// Built once per closed TItem type, so the reflection lookup and expression compilation cost
    /// is paid only on first use of that type, not per imported line.
    /// </summary>
    private static readonly Func<Stundenplan, TItem> s_factory
        = CreateFactory();

    /// <summary>
    /// TItem must expose a public constructor taking exactly one Stundenplan; otherwise the static
    /// initializer throws and the collection type cannot be used at all.
    /// </summary>
    private static Func<Stundenplan, TItem> CreateFactory()
    {
        ConstructorInfo ci = typeof(TItem).GetConstructor([typeof(Stundenplan)])
            ?? throw new InvalidOperationException("Kein passender Konstruktor für " +
                typeof(TItem).Name + " gefunden.");

        ParameterExpression pe = Expression.Parameter(typeof(Stundenplan), "plan");
        // Compiles "plan => new TItem(plan)" into a delegate, which avoids
        // Activator.CreateInstance on every line.
        return Expression.Lambda<Func<Stundenplan, TItem>>(Expression.New(ci, pe), pe).Compile();
    }

    /// <summary>
    /// Der <see cref="Stundenplan"/> dieser Sammlung
    /// </summary>
    public Stundenplan Plan { get; }

    /// <summary>
    /// Exportiert die indiviudellen <typeparamref name="TItem"/>-Elemente des
    /// Untis-<see href="https://de.wikipedia.org/wiki/Stundenplan">Stundenplanes</see>
    /// in eine CSV-Datei.
    /// </summary>
    /// <param name="path">Der Dateipfad zur CSV-Datei.</param>
    /// <param name="exportSettings">
    /// Die Export-Einstellungen (teilweise) justieren.
    /// </param>
    /// <param name="filter">Optionaler Filter.</param>
    public void Export(string path, ZALVOTRO.Text.CSV.CSVLineSettings exportSettings,
        Func<TItem, bool>? filter = null)
    {
        // Each element may yield several lines, so the output line count can exceed the element
        // count; without a filter every element is written in list order.
        IEnumerable<string> lines = (filter is not null
                ? this.Where(filter)
                : this)
            .SelectMany(element => element.Export(exportSettings));

        // Always UTF-8 here, unlike the keyed collections, which take the encoding from the file
        // settings.
        File.WriteAllLines(path, lines, System.Text.Encoding.UTF8);
    }

    /// <summary>
    /// Importiert die indiviudellen <typeparamref name="TItem"/>-Elemente des
    /// Untis-<see href="https://de.wikipedia.org/wiki/Stundenplan">Stundenplanes</see>
    /// aus einer CSV-Datei.
    /// </summary>
    public void ImportGPU(string fileName,
        ZALVOTRO.Text.CSV.CSVFileSettings settings)
    {
        ArgumentNullException.ThrowIfNull(fileName);
        ArgumentNullException.ThrowIfNull(settings);

        // The reader is disposed when this method returns, so the overload below must not keep it.
        using var reader = new StreamReader(fileName,
            encoding: settings.Encoding);

        ImportGPU(reader, settings.LineSettings);
    }

    /// <summary>
    /// Importiert die indiviudellen <typeparamref name="TItem"/>-Elemente des
    /// Untis-<see href="https://de.wikipedia.org/wiki/Stundenplan">Stundenplanes</see>
    /// aus einer CSV-Datei.
    /// </summary>
    public void ImportGPU(StreamReader reader,
        ZALVOTRO.Text.CSV.CSVLineSettings settings)
    {
        ArgumentNullException.ThrowIfNull(reader);
        ArgumentNullException.ThrowIfNull(settings);

        // own values buffer
        string[] values = new string[64]; // max. 64 columns
        // Null when the reader does not sit on a FileStream; error reports then carry no path.
        string? filePath = (reader.BaseStream as FileStream)?.Name;

        int lineNo = 0;
        // lineNo counts every physical line, including skipped blank ones, so reported numbers
        // match the file.
        while (reader.ReadLine() is string line)
        {
            lineNo++;
            // Blank or whitespace-only lines are skipped silently and never reach the error
            // report.
            if (string.IsNullOrWhiteSpace(line))
                continue;

            // A fresh item per line; it is only added after a successful import, so a failing line
            // leaves no half-filled element in the list.
            TItem item = s_factory(Plan);

            // The same 64-slot buffer is reused for every line; cells past valueCount may still
            // hold values from an earlier line, which is why only the sliced part is used.
            Span<string> cells = values;
            int valueCount = line.AsSpan()
                .ParseText(settings.Delimiter, settings.QuoteChar, cells);

            // Only the cells parsed from this line are trimmed and passed on.
            Span<string> actualValues = cells[..valueCount];
            for (int i = 0; i < actualValues.Length; ++i)
                actualValues[i] = actualValues[i].Trim(Stundenplan.TrimChars);

            // A failing line is reported and skipped; the loop continues with the next line.
            try
            {
                item.Import(actualValues);
                Add(item);
            }
            catch (Exception ex) when (
                ex is not UntisImportException and not OutOfMemoryException)
            {
                Plan.ReportImportError(ex, filePath, typeof(TItem).Name,
                    lineNo, line, null, false);
            }
        }
    }
}
