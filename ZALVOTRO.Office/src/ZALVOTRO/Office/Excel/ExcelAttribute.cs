/*
 * Marks a property for export under Name and for import from the letter-based Column.
 */
namespace ZALVOTRO.Office.Excel;
[AttributeUsage(AttributeTargets.Property)]
public sealed class ExcelAttribute : Attribute
{
    public ExcelAttribute()
    {
    }
    public string? Name { get; set; }
    public string? Column { get; set; }
}
