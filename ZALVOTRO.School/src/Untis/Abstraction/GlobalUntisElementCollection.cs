namespace ZALVOTRO.School.Untis.Abstraction;

/// <summary>
/// Eine Sammlung globaler <typeparamref name="TItem"/>s des
/// Untis-<see href="https://de.wikipedia.org/wiki/Stundenplan">Stundenplanes</see>.
/// </summary>
/// <typeparam name="TKey">Der Schlüssel-Typ.</typeparam>
/// <typeparam name="TItem">
/// Ein von <see cref="CustomGlobalUntisElement{TKey}"/> abgeleitetes Element
/// des Untis-<see href="https://de.wikipedia.org/wiki/Stundenplan">Stundenplanes</see>
/// </typeparam>
public abstract class GlobalUntisElementCollection<TKey, TItem>
    : CustomPlanElementCollection<TKey, TItem>
    where TKey : IComparable
    where TItem : CustomGlobalUntisElement<TKey>
{
    /// <summary>
    /// Obligatorischer Konstruktor für <typeparamref name="TItem"/>.
    /// </summary>
    /// <param name="plan">
    /// Der <see cref="Stundenplan"/>, welchem diese Elemente angehören.
    /// </param>
    protected GlobalUntisElementCollection(Stundenplan plan)
        : base(plan)
    { }

    /// <summary>
    /// Exportiert die individuellen <typeparamref name="TItem"/>s des
    /// Untis-<see href="https://de.wikipedia.org/wiki/Stundenplan">Stundenplanes</see>
    /// in eine Datei.
    /// </summary>
    /// <param name="path">Der Dateipfad zur Export-Datei.</param>
    /// <param name="exportSettings">
    /// Die Export-Einstellungen (teilweise) justieren.
    /// </param>
    /// <param name="filter">Optionaler Filter.</param>
    public void Export(string path, ZALVOTRO.Text.CSV.CSVFileSettings exportSettings,
        Func<TItem, bool>? filter = null)
    {
        ArgumentNullException.ThrowIfNull(exportSettings);

        // Without a filter the whole collection is exported.
        var exp = filter != null
            ? this.Where(filter)
            : this;

        // Sorted by key so that the output order does not depend on insertion order; two equal
        // keys keep their relative order because OrderBy is stable.
        IEnumerable<string> lines = exp
            .OrderBy(e => e.Key)
            .SelectMany(e => e.Export(exportSettings.LineSettings));

        // Unlike the list-based collection, the encoding comes from the settings.
        File.WriteAllLines(path, lines, exportSettings.Encoding);
    }
}
