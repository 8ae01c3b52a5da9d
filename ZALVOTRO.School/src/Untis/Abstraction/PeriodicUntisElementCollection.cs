namespace ZALVOTRO.School.Untis.Abstraction;

/// <summary>
/// Eine Sammlung von periodenabhängigen <typeparamref name="TItem"/> Elementen
/// im Untis-<see href="https://de.wikipedia.org/wiki/Stundenplan">Stundenplanformat</see>.
/// </summary>
/// <typeparam name="TKey">Der Schlüssel-Typ.</typeparam>
/// <typeparam name="TItem">
/// Ein von <see cref="CustomPeriodicUntisElement{TKey}"/> abgeleitetes Element
/// des Untis-<see href="https://de.wikipedia.org/wiki/Stundenplan">Stundenplanes</see>
/// </typeparam>
public abstract class PeriodicUntisElementCollection<TKey, TItem>
    : CustomPlanElementCollection<TKey, TItem>
    where TKey : IComparable
    where TItem : CustomPeriodicUntisElement<TKey>
{
    /// <summary>
    /// Obligatorischer Konstruktor für <typeparamref name="TItem"/>.
    /// </summary>
    /// <param name="plan">
    /// Der <see cref="Stundenplan"/>, welchem diese Elemente angehören.
    /// </param>
    protected PeriodicUntisElementCollection(Stundenplan plan)
        : base(plan)
    { }

    /// <summary>
    /// Exportiert die indiviudellen Untis-Elemente des
    /// Untis-<see href="https://de.wikipedia.org/wiki/Stundenplan">Stundenplanes</see>
    /// in eine Datei.
    /// </summary>
    /// <param name="path">Der Dateipfad zur Export-Datei.</param>
    /// <param name="periode">
    /// Die <see cref="Periode"/>, von der tatsächlich exportiert wird.
    /// </param>
    /// <param name="exportSettings">
    /// Die Export-Einstellungen (teilweise) justieren.
    /// </param>
    /// <param name="filter">Optionaler Filter.</param>
    public void Export(string path, Periode periode, ZALVOTRO.Text.CSV.CSVFileSettings exportSettings,
        Func<TItem, bool>? filter = null)
    {
        // Only elements from this collection are considered; each element decides what it writes
        // for the given periode.
        ArgumentNullException.ThrowIfNull(exportSettings);

        var exp = filter != null
            ? this.Where(filter)
            : this;

        // Sorted by key, as in the global export; each element may write zero or more lines for
        // the periode.
        IEnumerable<string> lines = exp
            .OrderBy(element => element.Key)
            .SelectMany(element => element.Export(periode, exportSettings.LineSettings));

        File.WriteAllLines(path, lines, exportSettings.Encoding);
    }

    /// <summary>
    /// Sucht nach <typeparamref name="TItem"/>-Elemente, die in der angerufenen
    /// <paramref name="periode"/> aktiv sind.
    /// </summary>
    public IEnumerable<TItem> WhoActive(Periode periode)
    {
        // Lazily evaluated: the activity check runs during enumeration, so changes made before
        // then are reflected.
        return this.Where(item => item.IsActive[periode]);
    }
}
