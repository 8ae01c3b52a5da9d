/*
 * Selection modes: None, All, Abrechnungsfähig, MitInhalt.
 */
namespace ZALVOTRO.UntisTool.Modul.LBV.ViewModels;

public enum LehrerSelectMode
{
    None,
    All,
    Abrechnungsfähig,
    MitInhalt
}
