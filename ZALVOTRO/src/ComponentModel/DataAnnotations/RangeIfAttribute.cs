using System.ComponentModel.DataAnnotations;

namespace ZALVOTRO.ComponentModel.DataAnnotations;

/// <summary>
/// Kapselt das <see cref="RangeAttribute"/>-Attribut, wenn ein anderer Eigenschaftswert mit einem zugeordneten Wert übereinstimmt.
/// </summary>
public sealed class RangeIfAttribute : ConditionalValidationAttribute
{
    /// <summary>
    /// Initialisiert eine neue Instanz der <see cref="RangeIfAttribute"/>-Klasse mit den angegebenen Minimal- und Maximalwerten.
    /// </summary>
    /// <param name="minimum">Der Mindestwert für den zulässigen Bereich.</param>
    /// <param name="maximum">Der Höchstwert für den zulässigen Bereich.</param>
    /// <param name="dependentProperty">Der Name der Eigenschaft, mit der übereingestimmt werden soll.</param>
    /// <param name="targetValue">Der Wert, der die Eigenschaft erreicht haben muss, damit die Prüfung erkannt wird.</param>
    public RangeIfAttribute(int minimum, int maximum, string dependentProperty, object? targetValue) :
        base(new RangeAttribute(minimum, maximum), dependentProperty, targetValue) { }

    /// <summary>
    /// Initialisiert eine neue Instanz der <see cref="RangeIfAttribute"/>-Klasse mit den angegebenen Minimal- und Maximalwerten.
    /// </summary>
    /// <param name="minimum">Der Mindestwert für den zulässigen Bereich.</param>
    /// <param name="maximum">Der Höchstwert für den zulässigen Bereich.</param>
    /// <param name="dependentProperty">Der Name der Eigenschaft, mit der übereingestimmt werden soll.</param>
    /// <param name="targetValue">Der Wert, der die Eigenschaft erreicht haben muss, damit die Prüfung erkannt wird.</param>
    public RangeIfAttribute(double minimum, double maximum, string dependentProperty, object? targetValue) :
        base(new RangeAttribute(minimum, maximum), dependentProperty, targetValue) { }

    /// <summary>
    /// Ruft den untersten Wert des zulässigen Bereichs ab.
    /// </summary>
    /// <value>Der untersten Wert des zulässigen Bereichs</value>
    public object? Minimum => ((RangeAttribute)this.InnerAttribute).Minimum;

    /// <summary>
    /// Ruft den höchsten Wert des zulässigen Bereichs ab.
    /// </summary>
    /// <value>Der höchsten Wert des zulässigen Bereichs</value>
    public object? Maximum => ((RangeAttribute)this.InnerAttribute).Maximum;
}
