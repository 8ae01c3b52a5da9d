using System.Collections;
using System.ComponentModel.DataAnnotations;

namespace ZALVOTRO.ComponentModel.DataAnnotations;

/// <summary>
/// Prüft, ob der Wert des mit diesem Attribut versehenen Mitglieds bzw. dessen Elemente in der
/// <see cref="Elements"/>-Eigenschaft enthalten sind.
/// </summary>
[AttributeUsage(AttributeTargets.Property | AttributeTargets.Field, AllowMultiple = false)]
public sealed class MustContainsAttribute : ValidationAttribute
{
    /// <summary>
    /// Initialisiert eine neue Instanz der <see cref="MustContainsAttribute"/>-Klasse。
    /// </summary>
    /// <param name="elements">Eine Sammlung, die der Validator zu prüfen soll.</param>
    public MustContainsAttribute(params object?[] elements)
    {
        this.Elements = elements;
    }

    /// <summary>
    /// Ruft die zu prüfende Sammlung ab
    /// </summary>
    public object?[]? Elements { get; }

    /// <summary>
    /// Ruft ab oder legt fest, ob alle Elemente des Werts in <see cref="Elements"/> enthalten sein müssen.
    /// <para>
    /// <see langword="true"/>, wenn alle Elemente des Werts enthalten sein müssen.
    /// <see langword="false"/>, wenn mindestens ein Element enthalten sein muss.
    /// </para>
    /// </summary>
    public bool All { get; set; } = false;

    /// <summary>
    /// Prüft, ob <paramref name="value"/> bzw. dessen Elemente in <see cref="Elements"/> enthalten sind.
    /// </summary>
    /// <param name="value">Der zu prüfende Wert.</param>
    /// <returns><see langword="true"/>, wenn die zu prüfenden Werte in <see cref="Elements"/> enthalten sind. Sonst <see langword="false"/>。</returns>
    public override bool IsValid(object? value)
    {
        // Without Elements, every value passes.
        if (this.Elements is not null)
        {
            // A string is IEnumerable, so string values are checked character by character, not as
            // a whole string.
            if (value is not IEnumerable enumerable)
            {
                // Kein IEnumerable: den Wert selbst prüfen.
                return this.Elements.Contains(value);
            }
            else if (!All)
            {
                // any
                // Mindestens ein Element muss enthalten sein.
                return enumerable
                    .Cast<object?>()
                    .Any(element => this.Elements.Contains(element));
            }
            else
            {
                // all
                // Alle Elemente müssen enthalten sein.
                return enumerable
                    .Cast<object?>()
                    .All(element => this.Elements.Contains(element));
            }
        }

        return true;
    }
}

/// <summary>
/// Kapselt das <see cref="MustContainsAttribute"/>-Attribut, wenn ein anderer Eigenschaftswert einem festgelegten Wert entspricht.
/// </summary>
public sealed class MustContainsIfAttribute : ConditionalValidationAttribute
{
    /// <summary>
    /// Initialisiert eine neue Instanz der <see cref="MustContainsIfAttribute"/>-Klasse.
    /// </summary>
    /// <param name="dependentProperty">The name of another property in the validated type.</param>
    /// <param name="targetValue">What to expect in the other property to indicate that this validation should be performed.</param>
    /// <param name="elements">Eine Sammlung, die der Validator zu prüfen beginnen wird.</param>
    public MustContainsIfAttribute(string dependentProperty, object? targetValue, params object?[] elements)
        : base(new MustContainsAttribute(elements), dependentProperty, targetValue)
    {
    }

    /// <summary>
    /// Ruft die zu prüfende Sammlung ab.
    /// </summary>
    public object?[]? Elements => ((MustContainsAttribute)this.InnerAttribute).Elements;
}
