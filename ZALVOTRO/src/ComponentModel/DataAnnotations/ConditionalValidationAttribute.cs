using System.ComponentModel.DataAnnotations;
using System.Reflection;

namespace ZALVOTRO.ComponentModel.DataAnnotations;

/// <summary>
/// Basisklasse der bedingten Prüfattribute: Kapselt ein inneres <see cref="ValidationAttribute"/>, das nur dann
/// prüft, wenn die abhängige Eigenschaft (oder das Feld) des geprüften Objekts dem Zielwert entspricht.
/// </summary>
[AttributeUsage(AttributeTargets.Property | AttributeTargets.Field, AllowMultiple = false)]
public abstract class ConditionalValidationAttribute : ValidationAttribute
{
    /// <summary>
    /// Initialisiert eine neue Instanz der <see cref="ConditionalValidationAttribute"/>-Klasse.
    /// </summary>
    /// <param name="innerAttribute">Das Attribut, das bei erfüllter Bedingung prüft.</param>
    /// <param name="dependentProperty">Eigenschaft oder Feld, von welchem es abhängig ist (auch nicht öffentlich).</param>
    /// <param name="targetValue">Der Wert, bei dem geprüft wird.</param>
    protected ConditionalValidationAttribute(ValidationAttribute innerAttribute, string dependentProperty, object? targetValue)
    {
        ArgumentNullException.ThrowIfNull(innerAttribute);
        ArgumentNullException.ThrowIfNull(dependentProperty);

        this.InnerAttribute = innerAttribute;
        this.DependentProperty = dependentProperty;
        this.TargetValue = targetValue;
    }

    /// <summary>
    /// Ruft das gekapselte Prüfattribut ab.
    /// </summary>
    public ValidationAttribute InnerAttribute { get; }

    /// <summary>
    /// Ruft den Namen der Eigenschaft oder des Felds ab, von dem die Prüfung abhängt.
    /// </summary>
    public string DependentProperty { get; }

    /// <summary>
    /// Ruft den Wert ab, den die abhängige Eigenschaft haben muss, damit geprüft wird.
    /// </summary>
    public object? TargetValue { get; }

    /// <inheritdoc/>
    public override bool RequiresValidationContext => true;

    /// <summary>
    /// Die eigene <see cref="ValidationAttribute.ErrorMessage"/> hat Vorrang, sonst gilt die Meldung des inneren Attributs.
    /// </summary>
    public override string FormatErrorMessage(string name)
        => string.IsNullOrEmpty(this.ErrorMessage) && string.IsNullOrEmpty(this.ErrorMessageResourceName)
            ? this.InnerAttribute.FormatErrorMessage(name)
            : base.FormatErrorMessage(name);

    /// <inheritdoc/>
    protected override ValidationResult? IsValid(object? value, ValidationContext validationContext)
    {
        ArgumentNullException.ThrowIfNull(validationContext);

        // Nur prüfen, wenn die abhängige Eigenschaft den Zielwert hat.
        if (!Equals(GetDependentValue(validationContext.ObjectInstance), this.TargetValue)
            || this.InnerAttribute.IsValid(value))
        {
            return ValidationResult.Success;
        }

        string[]? memberNames = validationContext.MemberName is string memberName ? [memberName] : null;
        return new ValidationResult(FormatErrorMessage(validationContext.DisplayName), memberNames);
    }

    /// <summary>
    /// Liest die abhängige Eigenschaft bzw. das Feld, auch private Mitglieder von Basisklassen.
    /// </summary>
    private object? GetDependentValue(object instance)
    {
        const BindingFlags flags = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;

        for (Type? type = instance.GetType(); type is not null; type = type.BaseType)
        {
            if (type.GetProperty(this.DependentProperty, flags) is PropertyInfo property)
                return property.GetValue(instance);
            if (type.GetField(this.DependentProperty, flags) is FieldInfo field)
                return field.GetValue(instance);
        }

        throw new MissingMemberException(instance.GetType().FullName, this.DependentProperty);
    }
}
