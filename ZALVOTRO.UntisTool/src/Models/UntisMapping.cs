/*
 * Base class for mapping a CustomPlanElement to a keyed model. Assigning UntisElement copies its
 * plan's Periode and its Key, then notifies all properties. PeriodicValue reads PeriodicData for
 * that period. Key, element and period are excluded from JSON.
 */
using CommunityToolkit.Mvvm.ComponentModel;
using ZALVOTRO.Collections;
using ZALVOTRO.School.Untis;
using ZALVOTRO.School.Untis.Abstraction;
using System.Text.Json.Serialization;

namespace ZALVOTRO.UntisTool.Models;

public abstract partial class UntisMapping<T, TKey> : ObservableObject, IKeyed<TKey>
    where T : CustomPlanElement, IKeyed<TKey>
{
    [JsonIgnore]
    public TKey Key { get; set; } = default!;
    [ObservableProperty]
    [property: JsonIgnore]
    private T? _untisElement;

    partial void OnUntisElementChanged(T? value)
    {
        // The period is set before TryAssign and before the refresh, so derived getters already
        // read data for the new element's period. A null element clears the period.
        Periode = value?.Plan.Periode;

        if (value is not null)
            TryAssign(false);

        OnPropertyChanged(string.Empty);
    }

    /// <summary>Führt den Baserauftruf +
    /// der Wert wird zugewiesen oder
    /// eine <see cref="InvalidOperationException"/>-Exception wird ausgelöst
    /// wenn die Eigenschaft noch nicht zugewiesen wurde.</summary>
    /// <exception cref="InvalidOperationException"/>
    public virtual void TryAssign(bool overrideExisting)
    {
        // The base ignores overrideExisting; overrides can use it.
        if (UntisElement is null)
            throw new InvalidOperationException("Untis-Element nicht zugewiesen!");

        Key = UntisElement.Key;
    }

    protected TValue? PeriodicValue<TValue>(PeriodicData<TValue>? periodicData)
    {
        // Returns default when either the data or the period is missing.
        return (periodicData is not null && Periode is not null)
            ? periodicData[Periode]
            : default;
    }

    [property: JsonIgnore]
    [ObservableProperty]
    private Periode? periode;

    partial void OnPeriodeChanged(Periode? value)
    {
        OnPropertyChanged(string.Empty);
    }

    public override string ToString()
    {
        // Shows "+ key" when an element is assigned and "- key" when none is.
        return $"{(UntisElement is null ? "-" : "+")} {Key}";
    }
}
