namespace ZALVOTRO.School.WebUntis.Platform.Components.Schemas
{
    /// <summary>
    /// Zusätzliche Merkmale eines Schülers.
    /// </summary>
    public class StudentAttributes
    {
    }
}
