namespace ZALVOTRO.Core
{
    /// <summary>
    /// Specifies the class with a title string.
    /// </summary>
    public interface INamedClass
    {
        /// <summary>
        /// Name im Object
        /// </summary>
        string Name { get; }
    }
}
