/*
 * Marks a property; Value is true unless set otherwise where the attribute is applied.
 */
namespace ZALVOTRO.Extensions.Settings;

[AttributeUsage(AttributeTargets.Property)]
public sealed class RestartRequiredAttribute : Attribute
{
    public bool Value { get; init; } = true;
}
