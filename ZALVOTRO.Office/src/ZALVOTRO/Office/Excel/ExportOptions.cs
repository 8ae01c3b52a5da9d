/*
 * Export settings; a non-blank TableStyle turns the exported range into a styled table.
 */
namespace ZALVOTRO.Office.Excel;
public class ExportOptions
{
    public string? TableStyle { get; init; }
}
