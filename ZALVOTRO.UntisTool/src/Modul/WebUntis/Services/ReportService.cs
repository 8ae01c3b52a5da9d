/*
 * Declares ReportService in the WebUntis services namespace; the class has no members.
 */
namespace ZALVOTRO.UntisTool.Modul.WebUntis.Services;

public class ReportService
{
}
