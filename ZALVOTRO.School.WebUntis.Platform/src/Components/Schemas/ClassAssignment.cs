namespace ZALVOTRO.School.WebUntis.Platform.Components.Schemas
{
    /// <summary>
    /// Aktuelle Klassenzuordnung eines Schülers.
    /// </summary>
    public class ClassAssignment
    {
    }
}
