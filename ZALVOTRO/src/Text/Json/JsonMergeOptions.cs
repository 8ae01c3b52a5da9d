namespace ZALVOTRO.Text.Json
{
    /// <summary>
    /// Options controlling certain aspects of a merge.
    /// </summary>
    public class JsonMergeOptions
    {
        /// <summary>
        /// Gets or sets the <see cref="ArrayOptions"/> that the merge method will use when handling JSON arrays.
        /// </summary>
        /// <remarks>
        /// When <see langword="null"/> the arrays will be replaced by default logic.
        /// </remarks>
        public JsonMergeArrayOptions? ArrayOptions { get; set; }
    }
}
