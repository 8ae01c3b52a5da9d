/*
 * Each member's value is a character code, for example WertErhöhen equals '+'.
 */
using ZALVOTRO.Core;

namespace ZALVOTRO.School.Untis;

public enum WertkorrekturenArt
{
    keine = 0,
    WertErhöhen = '+',
    WertVermindern = '-',
    Vertretungen = 'V',
    Entfälle = 'E',
    Sondereinsätze = 'Y',
}
