using System.ComponentModel.DataAnnotations;

namespace ZALVOTRO.ComponentModel.DataAnnotations;

/// <summary>
/// Eine Liste von Hinweisen, die in der Benutzeroberfläche angezeigt werden können.
/// </summary>
/// <remarks>
/// Erstellt eine neue Hinweisliste, die von Hinweisen ist enthält.
/// </remarks>
/// <param name="hinweise">Hinweise zum Display</param>
/// <exception cref="ArgumentNullException"></exception>
public sealed class HinweisListe(IEnumerable<string> hinweise) : IReadOnlyList<string>, IComparable<HinweisListe>, IComparable
{
    /// <summary>
    /// Null, empty and whitespace-only entries are dropped and the rest is copied, so later changes
    /// to the source do not show. For example, ["a", "", "  ", "b"] gives Count 2. A null source
    /// throws.
    /// </summary>
    private readonly string[] _hinweise = hinweise?.Where(h => !string.IsNullOrWhiteSpace(h)).ToArray() ?? throw new ArgumentNullException(nameof(hinweise));

    /// <summary>
    /// Eine leere Hinweisliste
    /// </summary>
    public static HinweisListe Empty { get; } = new HinweisListe([]);

    /// <summary>
    /// Die Anzahl der Hinweise.
    /// </summary>
    public int Count => _hinweise.Length;

    /// <summary>
    /// Liefert den Hinweis an der angegebenen Indexposition.
    /// </summary>
    public string this[int index] => _hinweise[index];
    /// <summary>
    /// Ist diese Hinweisliste nicht leer?
    /// </summary>
    public bool HasAny => _hinweise.Length != 0;
    /// <summary>
    /// Ist diese Hinweisliste mehr als ein Hinweis?
    /// </summary>
    public bool HasMultiple => _hinweise.Length > 1;

    /// <summary>
    /// Die Anzahl der Hinweise zur besseren Darstellung
    /// </summary>
    public string Summary => _hinweise.Length switch
    {
        0 => string.Empty,
        1 => $"{1} Hinweis",
        _ => $"{_hinweise.Length} Hinweise",
    };

    /// <summary>
    /// Liefert einen vollständigen Hinweistext als einzelne Zeichenfolge zurück.
    /// </summary>
    public string Text => string.Join(Environment.NewLine, _hinweise);

    /// <inheritdoc/>
    public IEnumerator<string> GetEnumerator() => ((IEnumerable<string>)_hinweise).GetEnumerator();
    System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator() => GetEnumerator();

    /// <inheritdoc/>
    public int CompareTo(HinweisListe? other)
    {
        // Null sorts before every list.
        if (other is null) return 1;
        // Fewer hints sort first, and equal counts fall back to an ordinal comparison of the
        // joined text. For example, ["z"] comes before ["a", "b"].
        int c = Count.CompareTo(other.Count);
        return c == 0 ? string.CompareOrdinal(Text, other.Text) : c;
    }

    /// <summary>
    /// Any object that is not a HinweisListe, including null, counts as smaller.
    /// </summary>
    int IComparable.CompareTo(object? obj) => obj is HinweisListe other ? CompareTo(other) : 1;


    /// <summary>
    /// Liefert einen vollständigen Hinweistext als einzelne Zeichenfolge zurück.
    /// </summary>
    /// <returns>Text jedes Hinweises, formatiert nach Zeilenumbrüchen</returns>
    public override string ToString() => Text;
}

/// <summary>
/// Erweiterungen für den Hinweisliste-Datentyp
/// </summary>
public static class HinweisListeExtensions
{
    /// <exception cref="ArgumentNullException"></exception>
    public static HinweisListe ToHinweisListe(this IEnumerable<ValidationResult> results)
    {
        ArgumentNullException.ThrowIfNull(results);
        // A null message becomes empty and is then dropped by the constructor, so results without
        // a message add no hint.
        return new HinweisListe(results.Select(r => r.ErrorMessage ?? string.Empty));
    }
}
