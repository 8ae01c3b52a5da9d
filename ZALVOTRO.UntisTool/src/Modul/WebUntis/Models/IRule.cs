using ZALVOTRO.UntisTool.Modul.WebUntis.Models.Rules;

namespace ZALVOTRO.UntisTool.Modul.WebUntis.Models;

/// <summary>
/// Beschreibt eine Regel, die auf eine Fehlzeit angewendet wird.
/// </summary>
public interface IRule
{
    /// <summary>
    /// Name der Regel.
    /// </summary>
    string Name { get; }

    /// <summary>
    /// Gibt an, ob die Regel bei der Auswertung berücksichtigt wird.
    /// </summary>
    bool isAktiv { get; }

    /// <summary>
    /// Prüft, ob die Regel für den angegebenen Kontext gilt.
    /// </summary>
    /// <param name="context">Der Kontext der Fehlzeit.</param>
    /// <returns><see langword="true"/>, wenn die Regel gilt.</returns>
    bool AppliesTo(RuleContext context);

    /// <summary>
    /// Wendet die Wirkungen der Regel auf die ausgewertete Fehlzeit an.
    /// </summary>
    /// <param name="context">Der Kontext der Fehlzeit.</param>
    /// <param name="absence">Die ausgewertete Fehlzeit.</param>
    void Evaluate(RuleContext context, EvaluatedAbsence absence);

    /// <summary>
    /// Liefert eine Beschreibung der Regel.
    /// </summary>
    /// <returns>Die Beschreibung.</returns>
    string GetDescription();
}
