namespace ZALVOTRO.School.WebUntis.Platform.Components.Schemas
{
    /// <summary>
    /// Anschrift einer Person.
    /// </summary>
    public class PersonAddress
    {
    }
}
