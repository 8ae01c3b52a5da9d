namespace ZALVOTRO.ComponentModel;

/// <summary>
/// The INullabelTypeConverter interface is applied to the TypeConverter class to specify 
/// the Null Value Text to represent a null string. This extended attribute allows the formatter
/// to choose the appropriate way of replacing the string with the predefined null placeholder.
/// </summary>
public interface INullabelTypeConverter
{
    /// <summary>
    /// Gets a null string customized to represent a null string.
    /// </summary>
    string NullValueText { get; }
}
