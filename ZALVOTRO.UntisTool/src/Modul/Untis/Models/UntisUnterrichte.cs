using ZALVOTRO.School.Untis;
using ZALVOTRO.School.Untis.Abstraction;
using System.Collections;
using System.Collections.Generic;

namespace ZALVOTRO.UntisTool.Modul.Untis.Models;

/// <summary>
/// Beschreibt die Unterrichtnsdaten einer Untis-Instanz und -Ensembles.
/// Beschreibt z.B. <see cref="UntisUnterrichte.Element"/> als <see cref="Schülergruppe"/> und <see cref="UntisUnterrichte.ElementSource"/> als <see cref="ICollection{T}"/> von <see cref="Unterricht"/> (enthält Unterrichtsdaten der entsprechenden Schülergruppe), oder aber
/// <see cref="UntisUnterrichte.Element"/> als <see cref="Raum"/> und <see cref="UntisUnterrichte.ElementSource"/> als <see cref="ICollection{T}"/> von <see cref="Stunde"/> (enthält Stundendaten vom entsprechendem Raum).
/// </summary>
/// <remarks>
/// Initialisiert eine neue Instanz der <see cref="UntisUnterrichte"/>-Klasse.
/// </remarks>
/// <param name="unterrichtsZeilen"><see cref="ICollection{T}"/> von <see cref="UnterrichtsZeile"/>(n), welche die Infos zu Unterricht je Element enthält.</param>
public class UntisUnterrichte(ICollection<UnterrichtsZeile> unterrichtsZeilen)
{
    /// <summary>
    /// Ruft die <see cref="CustomPlanElement"/>-Instanz ab. Beschreibt z.B. ein Schülerensemble (<see cref="Schülergruppe"/> oder <see cref="Raum"/> bei <see cref="UntisUnterrichte.ElementSource"/> = <see cref="ICollection{T}"/> von <see cref="Stunde"/>.
    /// </summary>
    public CustomPlanElement Element { get; }

    /// <summary>
    /// Ruft die Datenquelle ab. Das kann z.b. ein ICollection{Unterricht} oder ICollection{Stunde} sein.
    /// </summary>
    public ICollection ElementSource { get; }

    /// <summary>
    /// Ruft <see cref="ICollection{T}"/> von <see cref="UnterrichtsZeile"/> der Untis-Instanz zu einem Element (z.B. Schülergruppe oder Raum), ab.
    /// </summary>
    public ICollection<UnterrichtsZeile> UnterrichtsZeilen => unterrichtsZeilen;
}
