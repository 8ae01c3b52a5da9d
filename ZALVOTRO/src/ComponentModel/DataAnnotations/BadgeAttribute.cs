namespace ZALVOTRO.ComponentModel.DataAnnotations;

/// <summary>
/// Annotiert das Feld/Eigenschaft
/// </summary>
/// <param name="text">Festzustellender Text</param>
[AttributeUsage(AttributeTargets.Property, AllowMultiple = false)]
public sealed class BadgeAttribute(string text) : Attribute
{
    /// <summary>
    /// Festzustellender Text
    /// </summary>
    public string Text { get; } = text;
}
