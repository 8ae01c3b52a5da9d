/*
 * Holds the SchILD options: export folders, and the flags that SchildService reads on each import
 * to decide grade columns and how students are added or updated.
 */
namespace ZALVOTRO.UntisTool.Modul.SchILD.Models;

public sealed class SchildSettings
{

    public string ExportDirectory {get;set;} = "";

    public string Kurs42_ExportDirectory {get;set;} = "";

    public bool ExportGradeSuggestion { get; set; }

    public bool FillStudentsInUntis { get; set; }

    public bool UpdateEMailFromStudents { get; set; }

    public bool UpdateCommonFromStudents { get; set; }
}
