using System.ComponentModel.DataAnnotations;

namespace ZALVOTRO.ComponentModel.DataAnnotations;

/// <param name="dependentProperty">Eigenschaft oder Feld, von welchem es abhängig ist</param>
/// <param name="targetValue">Ziel Wert</param>
public sealed class EmailAddressIfAttribute(string dependentProperty, object targetValue)
    : ConditionalValidationAttribute(new EmailAddressAttribute(), dependentProperty, targetValue)
{
}
