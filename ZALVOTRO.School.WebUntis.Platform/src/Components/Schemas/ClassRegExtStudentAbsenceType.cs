namespace ZALVOTRO.School.WebUntis.Platform.Components.Schemas
{
    /// <summary>
    /// Art einer Fehlzeit im Klassenbuch: Verspätung oder Abwesenheit.
    /// </summary>
    public enum ClassRegExtStudentAbsenceType
    {
        Delay,
        Absence
    }
}
