namespace ZALVOTRO.School.WebUntis.Platform.Components.Schemas
{
    /// <summary>
    /// WebUntis-Benutzerkonto einer Person.
    /// </summary>
    public class ExternUser
    {
    }
}
