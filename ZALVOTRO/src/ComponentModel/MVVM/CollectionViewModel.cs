namespace ZALVOTRO.ComponentModel.MVVM;

/// <summary>
/// Ein ViewModel, das eine Sammlung als Modell kapselt, z. B. als Auswahlliste.
/// </summary>
/// <typeparam name="T">Typ der Elemente</typeparam>
public class CollectionViewModel<T> : ViewModel<ICollection<T>>
{
    /// <param name="source">Die Sammlung, sie wird unverändert als <see cref="ViewModel{TModel}.Model"/> übernommen.</param>
    /// <exception cref="ArgumentNullException"></exception>
    public CollectionViewModel(ICollection<T> source) : base(source) { }
}
