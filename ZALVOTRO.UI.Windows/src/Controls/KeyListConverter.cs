/*
 * Converts a dictionary or a sequence of DictionaryEntry values into a new list of its entries
 * with one extra entry appended, whose key is null and whose value is the converter parameter
 * string. Any other input yields Binding.DoNothing, so the target keeps its value; converting back
 * throws.
 */
using System.Collections;
using System.Globalization;
using System.Windows.Data;

namespace ZALVOTRO.UI.Windows.Controls;

///<summary>
/// Extrahiert die Keys bzw. Prefixe und bereitet diese für das IAcceleratable Interface auf.
///</summary>
internal sealed class KeyListConverter : IValueConverter
{
    ///<inheritdoc/>
    public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
    {
        // A missing or non-string parameter gives an empty string.
        var identity = parameter as string ?? string.Empty;
        var identityEntity = new DictionaryEntry(default, identity);
        if (value is IDictionary dictionary)
        {
            var result = new List<DictionaryEntry>(dictionary.Count + 1);
            foreach (DictionaryEntry entry in dictionary)
                result.Add(entry);
            result.Add(identityEntity);
            return result;
        }
        if (value is IEnumerable<DictionaryEntry> enumerable)
        {
            var result = enumerable.ToList();
            result.Add(identityEntity);
            return result;
        }
        return Binding.DoNothing;
    }

    ///<inheritdoc/>
    public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        => throw new NotSupportedException();
}
