using System.ComponentModel.DataAnnotations;

namespace ZALVOTRO.ComponentModel.DataAnnotations;

/// <summary>
/// Kapselt das <see cref="RequiredAttribute"/>-Attribut, wenn ein Eigenschaftswert einem festgelegten Wert entspricht.
/// </summary>
public sealed class RequiredIfAttribute : ConditionalValidationAttribute
{
    /// <summary>
    /// Initialisiert eine neue Instanz der <see cref="RequiredIfAttribute"/>-Klasse.
    /// </summary>
    /// <param name="dependentProperty">Der Name der Eigenschaft, die das <see cref="RequiredAttribute"/>-Attribut verwendet.</param>
    /// <param name="targetValue">Der Wert der bestimmten Eigenschaft, die das <see cref="RequiredAttribute"/>-Attribut dieser Eigenschaft benötigt.</param>
    public RequiredIfAttribute(string dependentProperty, object? targetValue)
        : base(new RequiredAttribute(), dependentProperty, targetValue)
    {
    }
}
