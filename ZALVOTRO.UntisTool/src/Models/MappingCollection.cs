/*
 * Keeps one mapping per Untis element key and passes a shared Periode on to every mapping.
 * UpdateCollection adds mappings from a source collection or refreshes existing ones, but never
 * removes any. ReAssignMapping re-runs assignment only for keys present in the source, and it can
 * drop mappings whose key the source lacks.
 */
using System;
using System.Collections.ObjectModel;
using System.Text.Json.Serialization;

using CommunityToolkit.Mvvm.ComponentModel;

using ZALVOTRO.Collections;
using ZALVOTRO.Linq;
using ZALVOTRO.School.Untis;
using ZALVOTRO.School.Untis.Abstraction;

namespace ZALVOTRO.UntisTool.Models;

public class MappingCollection<TUntisElement, TMapping, TKey> : ObservableKeyedCollection<TKey, TMapping>
    where TUntisElement : CustomPlanElement, IKeyed<TKey>
    where TMapping : UntisMapping<TUntisElement, TKey>, IKeyed<TKey>, new()
    where TKey : notnull
{
    private Periode? _periode;

    protected override TKey GetKeyForItem(TMapping item)
    {
        ArgumentNullException.ThrowIfNull(item, nameof(item));
        return item.Key;
    }

    public TMapping? FindOrDefault(TUntisElement? value)
    {
        if (value is not null && TryGetValue(value.Key, out TMapping? mapping))
            return mapping;
        return default;
    }

    public Periode? Periode
    {
        get
        {
            return _periode;
        }

        set
        {
            // Only a changed value is pushed to the mappings, so setting the same Periode again
            // leaves every mapping untouched.
            if (_periode != value)
            {
                _periode = value;
                this.ForEach(mapping => mapping.Periode = value);
            }
        }
    }


    public void UpdateCollection(KeyedCollection<TKey, TUntisElement> source)
    {
        ArgumentNullException.ThrowIfNull(source, nameof(source));
        foreach (TUntisElement item in source)
        {
            if (TryGetValue(item.Key, out TMapping? existing))
            {
                // The existing mapping keeps its own data; only its element reference is replaced.
                existing.UntisElement = item;
            }
            else
            {
                existing = new() { UntisElement = item };

                // A new mapping inherits the collection's Periode. A null Periode leaves the
                // mapping's own value in place.
                if (Periode is not null)
                    existing.Periode = Periode;
                Add(existing);
            }
        }
    }

    internal void ReAssignMapping(KeyedCollection<TKey, TUntisElement> source, bool clearUnused, bool overrideExisting)
    {
        ArgumentNullException.ThrowIfNull(source, nameof(source));
        foreach (TUntisElement element in source)
        {
            if (TryGetValue(element.Key, out TMapping? mapping))
            {
                mapping.TryAssign(overrideExisting);
            }
        }
        // Removal runs after the loop. A mapping whose key is missing from the source is therefore
        // never reassigned, only dropped.
        if (clearUnused)
            RemoveAll(item => !source.Contains(item.Key));
    }
}
