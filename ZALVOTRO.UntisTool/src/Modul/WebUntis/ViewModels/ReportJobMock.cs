/*
 * Holds the display texts of one report job as plain strings; setting a property raises no change
 * notification.
 */
namespace ZALVOTRO.UntisTool.Modul.WebUntis.ViewModels;

public class ReportJobMock
{
    public string Title { get; set; }
    public string RulesSummary { get; set; }
    public string Interval { get; set; }
    public string Format { get; set; }
    public string NextRun { get; set; }
}
