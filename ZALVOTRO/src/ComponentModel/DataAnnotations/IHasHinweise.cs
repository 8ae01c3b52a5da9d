/*
 * Exposes a HinweisListe through the Hinweise property.
 */
namespace ZALVOTRO.ComponentModel.DataAnnotations;

public interface IHasHinweise
{
    HinweisListe Hinweise { get; }
}
