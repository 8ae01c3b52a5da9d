/*
 * Pairs a key with a sequence to satisfy IGrouping. The elements are only referenced, so each
 * enumeration reruns the sequence given to the constructor.
 */
using System.Collections;
namespace ZALVOTRO.Linq;

public class Grouping<TKey, TElement> : System.Linq.IGrouping<TKey, TElement>, IEnumerable<TElement>
{
    private TKey _key;
    private IEnumerable<TElement> _elements;

    public Grouping(TKey key, IEnumerable<TElement> elements)
    {
        _key = key;
        _elements = elements;
    }

    public TKey Key => _key;

    public IEnumerator<TElement> GetEnumerator() => _elements.GetEnumerator();

    IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();
}
