using System.ComponentModel.DataAnnotations;

namespace ZALVOTRO.ComponentModel.DataAnnotations;

/// <summary>
/// Bietet Methoden an, die das <see cref="IValidatableObject"/> erweitern.
/// </summary>
public static class IValidatableObjectExtender
{
    /// <summary>
    /// Die Prüfungsergebnisse des IValidatableObject-Prüfungsobjekts zurückgeben.
    /// </summary>
    /// <param name="validatableObject"><see cref="IValidatableObject"/> を継承したクラスのオブジェクト。</param>
    /// <param name="serviceProvider">Ein Serviceanbieter für die ausgewählte Instanz.</param>
    /// <param name="items">Bestimmter Sonderstatus des Instanzdienstleisters.</param>
    /// <returns>Die Ergebnisse der Objektprüfung.</returns>
    /// <exception cref="ArgumentNullException"><paramref name="validatableObject"/> is <see langword="null"/>.</exception>
    public static IEnumerable<ValidationResult> ValidationResults(this IValidatableObject validatableObject, IServiceProvider? serviceProvider = default, IDictionary<object, object?>? items = default)
    {
        ArgumentNullException.ThrowIfNull(validatableObject, nameof(validatableObject));

        List<ValidationResult> resultSet = [];
        ValidationContext context = new(validatableObject, serviceProvider, items);

        // Attribute und Eigenschaften prüfen.
        if (!Validator.TryValidateObject(validatableObject, context, resultSet, validateAllProperties: true)
            && resultSet.Count > 0)
        {
            // Rufen Sie die Methode Validate auf der Implementierung auf.
            IEnumerable<ValidationResult> selfValidateResults =
                validatableObject.Validate(context)!.Where(r => r != ValidationResult.Success);

            // Die Ergebnisse von TryValidateObject und Validate werden vereinigt, doppelte Fehlermeldungen entfernt.
            return resultSet.Union(selfValidateResults).DistinctBy(r => r.ErrorMessage);
        }

        return resultSet;
    }

    /// <summary>
    /// Gibt zurück, ob die IValidatableObject-Validierung erfolgreich ist.
    /// </summary>
    /// <param name="validatableObject"><see cref="IValidatableObject"/> を継承したクラスのオブジェクト。</param>
    /// <param name="serviceProvider">Ein Serviceanbieter für die ausgewählte Instanz.</param>
    /// <param name="items">Bestimmter Sonderstatus des Instanzdienstleisters.</param>
    /// <returns><see langword="true"/>, wenn die Prüfung erfolgreich ist, sonst <see langword="false"/>。</returns>
    /// <exception cref="ArgumentNullException"><paramref name="validatableObject"/> is <see langword="null"/>.</exception>
    /// <remarks>
    /// Im Gegensatz zu <see cref="ValidationResults"/> werden keine Einzelergebnisse gesammelt;
    /// es wird nur das Ergebnis von <see cref="Validator.TryValidateObject(object, ValidationContext, ICollection{ValidationResult}?, bool)"/> zurückgegeben.
    /// </remarks>
    public static bool IsValid(this IValidatableObject validatableObject, IServiceProvider? serviceProvider = default, IDictionary<object, object?>? items = default)
    {
        ArgumentNullException.ThrowIfNull(validatableObject, nameof(validatableObject));
        ValidationContext context = new(validatableObject, serviceProvider, items);

        return
            Validator.TryValidateObject(validatableObject, context, validationResults: default, validateAllProperties: true);
    }
}
