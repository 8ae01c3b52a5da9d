using System.ComponentModel;
using System.Globalization;

namespace ZALVOTRO.ComponentModel;

/// <summary>
/// Wandelt <typeparamref name="TKey"/>-Werte über eine Zuordnungstabelle in <typeparamref name="TValue"/>-Werte;
/// mit <c>reverse</c> auch zurück. Die Schlüssel sind die Standardwerte (z. B. für Auswahllisten).
/// </summary>
/// <typeparam name="TKey">Der Typ, an dem der Wandler hängt.</typeparam>
/// <typeparam name="TValue">Der Typ der zugeordneten Werte, meist <see cref="string"/>.</typeparam>
public class DictionaryConverter<TKey, TValue> : TypeConverter
    where TKey : notnull
    where TValue : notnull
{
    private readonly IDictionary<TKey, TValue> _values;
    private readonly Dictionary<TValue, TKey>? _reverse;

    /// <summary>
    /// Initialisiert eine neue Instanz der <see cref="DictionaryConverter{TKey, TValue}"/>-Klasse.
    /// </summary>
    /// <param name="values">Die Zuordnung von Schlüssel zu Wert.</param>
    /// <param name="reverse"><see langword="true"/>, wenn auch von Wert zu Schlüssel gewandelt wird; die Werte müssen dann eindeutig sein.</param>
    public DictionaryConverter(IDictionary<TKey, TValue> values, bool reverse = false)
    {
        ArgumentNullException.ThrowIfNull(values);

        _values = values;
        if (reverse)
            _reverse = values.ToDictionary(pair => pair.Value, pair => pair.Key);
    }

    /// <inheritdoc/>
    public override bool CanConvertFrom(ITypeDescriptorContext? context, Type sourceType)
        => (_reverse is not null && sourceType == typeof(TValue)) || base.CanConvertFrom(context, sourceType);

    /// <inheritdoc/>
    public override object? ConvertFrom(ITypeDescriptorContext? context, CultureInfo? culture, object value)
    {
        if (_reverse is not null && value is TValue mapped && _reverse.TryGetValue(mapped, out TKey? key))
            return key;

        return base.ConvertFrom(context, culture, value);
    }

    /// <inheritdoc/>
    public override bool CanConvertTo(ITypeDescriptorContext? context, Type? destinationType)
        => destinationType == typeof(TValue) || base.CanConvertTo(context, destinationType);

    /// <inheritdoc/>
    public override object? ConvertTo(ITypeDescriptorContext? context, CultureInfo? culture, object? value, Type destinationType)
    {
        if (destinationType == typeof(TValue) && value is TKey key && _values.TryGetValue(key, out TValue? mapped))
            return mapped;

        return base.ConvertTo(context, culture, value, destinationType);
    }

    /// <inheritdoc/>
    public override bool GetStandardValuesSupported(ITypeDescriptorContext? context) => true;

    /// <inheritdoc/>
    public override bool GetStandardValuesExclusive(ITypeDescriptorContext? context) => true;

    /// <inheritdoc/>
    public override StandardValuesCollection GetStandardValues(ITypeDescriptorContext? context)
        => new(_values.Keys.ToArray());
}
