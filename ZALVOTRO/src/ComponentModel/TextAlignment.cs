/*
 * Four text alignment values, numbered explicitly from zero to three.
 */
namespace ZALVOTRO.ComponentModel;
public enum TextAlignment
{
    Left    = 0,
    Right   = 1,
    Center  = 2,
    Justify = 3
}
