/*
 * KlausurStunde items keyed by their Stunde value, so the collection holds at most one item for
 * each value; a null item throws.
 */
using System.Collections.ObjectModel;

namespace ZALVOTRO.School.Untis.Collections;

public class KlausurstundenCollection()
    :KeyedCollection<int, KlausurStunde>
{
    #region Protected-Methoden
    protected override int GetKeyForItem(KlausurStunde item)
    {
        if (item is null)
            throw new ArgumentNullException(nameof(item));
        return item.Stunde;
    }
    #endregion
}
