/*
 * Named string keys whose values equal their field names, held as static readonly fields rather
 * than constants.
 */
namespace ZALVOTRO.Data;

public static class Properties
{
    public static readonly string Hidden = "Hidden";       

    public static readonly string BindingStringFormat = "BindingStringFormat";

    public static readonly string Caption = "Caption";     
    public static readonly string Hint = "Hint";           
    public static readonly string Key = "Key";
}
