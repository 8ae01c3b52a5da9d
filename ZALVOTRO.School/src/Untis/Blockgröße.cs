using System;
using System.Collections.Generic;
using System.Linq;

namespace ZALVOTRO.School.Untis;
/// <summary>
/// Beschreibt die Abfolge der Blockgrößen.
/// </summary>
public class Blockgröße
{
    /// <summary>
    /// Holds null for positions that were skipped when a higher index was set.
    /// </summary>
    private readonly List<int?> _innerList = [];
    /// <summary>
    /// Erstellt eine neue Instanz der <see cref="Blockgröße"/>-Klasse.
    /// </summary>
    public Blockgröße()
    {
    }
    public int Count => _innerList.Count;

    public int? this[int index]
    {
        get
        {
            // Reading past the end gives null instead of throwing; negative indexes still throw.
            if (index >= _innerList.Count)
            {
                return null;
            }

            return _innerList[index];
        }
        set
        {
            // Pads with nulls, so setting index 3 on an empty list makes Count 4.
            while (index >= _innerList.Count)
            {
                _innerList.Add(null);
            }

            _innerList[index] = value;
        }
    }
}
