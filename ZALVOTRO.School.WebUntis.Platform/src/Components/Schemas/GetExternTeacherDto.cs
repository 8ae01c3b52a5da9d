namespace ZALVOTRO.School.WebUntis.Platform.Components.Schemas
{
    /// <summary>
    /// Lehrer, wie ihn die Lehrerabfrage liefert.
    /// </summary>
    public class GetExternTeacherDto
    {
    }
}
