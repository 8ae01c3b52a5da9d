using System.ComponentModel;
using System.Globalization;
using ZALVOTRO.Core;

namespace ZALVOTRO.Contact;

/// <summary>
/// Wandelt <see cref="Gender"/> über die <see cref="System.ComponentModel.DataAnnotations.DisplayAttribute"/>-Namen
/// in Text und zurück; Mitgliedsnamen werden beim Lesen ebenfalls angenommen.
/// </summary>
public class GenderConverter : EnumConverter
{
    /// <summary>
    /// Initialisiert eine neue Instanz der <see cref="GenderConverter"/>-Klasse.
    /// </summary>
    public GenderConverter()
        : base(typeof(Gender))
    {
    }

    /// <inheritdoc/>
    public override object? ConvertFrom(ITypeDescriptorContext? context, CultureInfo? culture, object value)
    {
        if (value is string text)
        {
            text = text.Trim();
            foreach (Gender gender in Enum.GetValues<Gender>())
            {
                if (string.Equals(gender.GetDisplayName(), text, StringComparison.OrdinalIgnoreCase))
                    return gender;
            }
        }

        return base.ConvertFrom(context, culture, value);
    }

    /// <inheritdoc/>
    public override object? ConvertTo(ITypeDescriptorContext? context, CultureInfo? culture, object? value, Type destinationType)
    {
        if (destinationType == typeof(string) && value is Gender gender)
            return gender.GetDisplayName();

        return base.ConvertTo(context, culture, value, destinationType);
    }
}
